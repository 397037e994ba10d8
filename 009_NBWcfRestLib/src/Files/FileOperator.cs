/*
 * Base type for file operations that work under a device root taken from the parameters' BasePath.
 * Subclasses report CanPerform and do the work in PerformOperation. The folder operator joins the
 * root with the working path and creates that directory.
 */
using System.IO;
using NBWcfRestLib;
using NBNetworkLib;

namespace NBWcfRestLib.Files
{   
    internal abstract class FileOperator
    {
        public abstract bool CanPerform { get; }
        public abstract bool PerformOperation();

        public FileOperator(FileOpParams theParams)
        {
            DeviceRootFullPath = theParams.BasePath.LocalPath;
        }

        public string DeviceRootFullPath { get; private set; }
    }

    internal class CreateFolderOperator : FileOperator
    {
        public CreateFolderOperator(OnePathOpParams theParams)
            : base(theParams)
        {
            // Path.Combine returns WorkingPath alone when WorkingPath is rooted.
            CreatingFullPath = Path.Combine(DeviceRootFullPath, theParams.WorkingPath);
        }

        public string CreatingFullPath { get; private set; }

        public bool IsPathExist
        {
            get
            {                
                return UtilityFunctions.PathExists(CreatingFullPath);
            }
        }

        public override bool CanPerform
        {
            get
            {
                // No precondition is checked here. IsPathExist is a separate query that callers
                // can use.
                return true;
            }
        }

        public override bool PerformOperation()
        {
            UtilityFunctions.CreateDirectory(CreatingFullPath);
            return true;
        }
    }
 }
