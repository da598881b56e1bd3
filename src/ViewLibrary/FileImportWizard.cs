/*
 * Wizard dialog for importing a file of a chosen type. It collects string results in a key/value
 * dictionary that callers read through ResultInfo. The dictionary starts with a "FileType" entry.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using torneTec.Common.Types.Wizard;

namespace torneTec.SignalEditor.ViewLibrary
{
    public class FileImportWizard : WizardDialog
    {
        Dictionary<string, string> resultInfo;

        public Dictionary<string, string> ResultInfo
        {
            get { return resultInfo; }
        }
        
        FileTypes importFileType;

        public FileTypes ImportFileType
        {
            get { return importFileType; }
            set { importFileType = value; }
        }

        public FileImportWizard(FileTypes importFileType)
        {
            this.importFileType = importFileType;
            resultInfo = new Dictionary<string, string>();
            // This entry holds the type passed to the constructor; setting ImportFileType later
            // does not update it.
            this.AddResultInfo("FileType", this.importFileType.ToString());
        }

        /// <summary>
        /// Adds or overwrites: a repeated key replaces its earlier value instead of throwing.
        /// </summary>
        public void AddResultInfo(string key, string value)
        {
            if (resultInfo != null)
            {
                if(resultInfo.ContainsKey(key))
                {
                    resultInfo[key] = value;
                }
                else
                {
                    resultInfo.Add(key, value);
                }
            }
        }
    }
}
