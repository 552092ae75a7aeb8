/*
 * Three language codes, zh, tw and en, valued 0 to 2.
 */
namespace ixvatro.client.domain.model.param
{
    public enum Lang
    {
        zh,
        tw,
        en
    }
}
