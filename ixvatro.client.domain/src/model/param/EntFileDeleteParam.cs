/*
 * Lists files and folders to delete for an enterprise user, each entry a full FileParam.
 */
using System.Collections.Generic;
namespace ixvatro.client.domain.model.param
{
    public class EntFileDeleteParam
    {
        public long entId { get; set; }

        public long userId { get; set; }

        public List<FileParam> fileList { get; set; }

        public List<FileParam> folderList { get; set; }

    }
}
