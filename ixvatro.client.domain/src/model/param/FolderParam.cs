/*
 * Describes a folder-tree request by type and parent ID, with the tree itself built from Children
 * nodes that nest through their children lists.
 */
using System.Collections.Generic;

namespace ixvatro.client.domain.model.param
{
    /**
     *查询文件夹树参数封装类
     */
    public class FolderParam
    {
        /**
         * 指定文件类型
         */
        public string type { get; set; }
        /**
         * 父文件夹ID
         */
        public long parentId { get; set; }
        /**
         * 文件夹树节点
         */
        public Children treeNode { get; set; }
        /// <summary>
        ///异步
        /// </summary>
        public bool async { get; set; }
        /// <summary>
        /// 是否只读
        /// </summary>
        public bool isReadonly { get; set; }

    }

    /// <summary>
    /// 树子对象
    /// </summary>
    public class Children
    {
        /// <summary>
        /// 文件夹名字
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 文件夹ID
        /// </summary>
        public long localId { get; set; }

        public long fileId { get; set; }

        public bool isRootNode { get; set; }

        /// <summary>
        /// Nothing initializes this list, so a leaf may hold null and code walking the tree must
        /// check before iterating.
        /// </summary>
        public List<Children> children { get; set; }

        /// <summary>
        /// Defaults to false on each new node.
        /// </summary>
        public bool noPermission { get; set; }
    }
}
