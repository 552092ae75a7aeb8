/*
 * Seven sort keys valued 0 to 6, whose ToString gives the lowercase names.
 */
namespace ixvatro.client.domain.model.param
{
    public enum OrderBy
    {
        name,
        type,
        size,
        updateTime,
        createTime,
        account,
        disk

    }
}
