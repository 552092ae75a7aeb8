/*
 * A command whose execution does no work beyond setting its sync item's stage to OK and its
 * progress to 1.
 */
using System;

namespace ixvatro.synclient.component
{
    public class NoChangeCommand : BaseCommand
    {
        public NoChangeCommand(SyncItem syncData, SyncTask syncTask) : base(syncData, syncTask)
        {
        }

        public override void Execute()
        {
            SyncData.Stage = ExecStage.OK;
            SyncData.Progress = 1;
        }
    }
}
