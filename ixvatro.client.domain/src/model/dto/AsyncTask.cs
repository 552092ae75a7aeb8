/*
 * Holds the taskId string that identifies an asynchronous task.
 */
using Newtonsoft.Json;

namespace ixvatro.client.domain.model.dto
{
    public class AsyncTask
    {
        public string taskId { get; set; }
    }
}
