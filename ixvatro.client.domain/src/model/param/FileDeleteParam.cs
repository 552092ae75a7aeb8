/*
 * Like EntFileDeleteParam, but files and folders are given as bare long IDs.
 */
using System.Collections.Generic;
namespace ixvatro.client.domain.model.param
{
    public class FileDeleteParam
    {
        public long entId { get; set; }

        public long userId { get; set; }

        public List<long> fileList { get; set; }

        public List<long> folderList { get; set; }

    }
}
