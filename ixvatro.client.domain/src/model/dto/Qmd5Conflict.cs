/*
 * Holds the two string markers that report whether an MD5 check found a conflict.
 */
namespace ixvatro.client.domain.model.dto
{
    public static class Qmd5Conflict
    {
        // MD5 冲突
        public const string Conflict = "CONFLICT";
        // MD5 不冲突
        public const string Un_Conflict = "UN_CONFLICT";
    }
}
