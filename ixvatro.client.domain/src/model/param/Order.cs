namespace ixvatro.client.domain.model.param
{
    /// <summary>
    /// 排序
    /// 
    /// orderBy   shareTime
    /// orderBy   downCount
    /// orderBy   viewCount
    /// orderBy   commentCount
    /// orderBy   fileSize
    /// orderBy   updateTime
    /// 
    /// descending
    /// true false
    /// </summary>
    public class Order
    {
        /// <summary>
        /// Typed as OrderBy, unlike the plain string in the class named order.
        /// </summary>
        public OrderBy orderBy { get; set; }

        public bool descending { get; set; }
    }
}
