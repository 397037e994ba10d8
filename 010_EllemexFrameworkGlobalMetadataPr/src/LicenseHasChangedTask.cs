/*
 * Wraps one call to the metadata provider's LicenseHasChanged in a task with a given priority, and
 * returns that call's result as the ProcessChunk result.
 */
using Ellemex.Framework.SmmBasics;
using Ellemex.Framework.SmmContracts;
using System;

namespace Ellemex.Framework.GlobalMetadataProvider
{
    public class LicenseHasChangedTask : Task
    {
        public LicenseHasChangedTask(TaskPriority priority, IGlobalMetadataProvider metadataProvider)
            : base(priority)
        {
            // Rejecting a null provider here means ProcessChunk can call it without checking.
            if (metadataProvider == null)
            {
                throw new ArgumentNullException("metadataProvider");
            }
            this.MetadataProvider = metadataProvider;
        }

        private IGlobalMetadataProvider MetadataProvider { get; set; }

        protected override bool ProcessChunk()
        {
            return this.MetadataProvider.LicenseHasChanged();
        }

        public override string ToString()
        {
            // Returns a fixed name, the same for every instance and priority.
            return "LicenseHasChangedTask";
        }
    }
}
