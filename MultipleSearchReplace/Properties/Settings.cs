/*
 * Keeps the windows' user settings in one shared object whose properties are read from
 * SettingsHelper's stored values when the class is first used. A key that is missing, or whose
 * text does not parse, falls back to the default given in the constructor: true for every switch,
 * "en-US" for Language. Assignments change only this object in memory. Save gathers every property
 * into one dictionary and hands it to SettingsHelper.SaveValues, which merges them with the other
 * stored settings and rewrites the shared file.
 */
using System.Collections.Generic;

namespace MultipleSearchReplace.Properties
{
    /// <summary>
    /// User settings of the windows. They are read from the settings file of SettingsHelper
    /// when first used; assignments stay in memory until Save() writes them to that file.
    /// </summary>
    internal sealed class Settings
    {
        /// <summary>
        /// The only instance, made when the type is first used; the private constructor keeps
        /// callers from making others, so every window shares these values.
        /// </summary>
        private static Settings defaultInstance = new Settings();

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        public bool ShowLineNumbers { get; set; }
        public bool IncludeFilenameForCopySave { get; set; }
        /// <summary>
        /// The key "ShowMessageOnSucess" is spelt the same in the constructor and in Save; changing
        /// only one side would lose the stored value.
        /// </summary>
        public bool ShowMessageOnSucess { get; set; }
        public bool ShowReplaceConfirmation { get; set; }

        public bool OfficeWord { get; set; }
        public bool OfficeExcel { get; set; }
        public bool OfficePowerpoint { get; set; }
        public bool OfficePDF { get; set; }
        public bool OfficeRTF { get; set; }

        public bool ArchiveZIP { get; set; }
        public bool ArchiveRAR { get; set; }
        public bool ArchiveGZIP { get; set; }
        public bool ArchiveTAR { get; set; }
        public bool ArchiveBZIP2 { get; set; }

        /// <summary>
        /// Culture name of the program's language, such as "en-US".
        /// </summary>
        public string Language { get; set; }

        /// <summary>
        /// GetBool accepts only text that bool.TryParse reads, such as "True" or "false", so a
        /// stored "yes" reads as the default, true.
        /// </summary>
        private Settings()
        {
            ShowLineNumbers = SettingsHelper.GetBool("ShowLineNumbers", true);
            IncludeFilenameForCopySave = SettingsHelper.GetBool("IncludeFilenameForCopySave", true);
            ShowMessageOnSucess = SettingsHelper.GetBool("ShowMessageOnSucess", true);
            ShowReplaceConfirmation = SettingsHelper.GetBool("ShowReplaceConfirmation", true);

            OfficeWord = SettingsHelper.GetBool("OfficeWord", true);
            OfficeExcel = SettingsHelper.GetBool("OfficeExcel", true);
            OfficePowerpoint = SettingsHelper.GetBool("OfficePowerpoint", true);
            OfficePDF = SettingsHelper.GetBool("OfficePDF", true);
            OfficeRTF = SettingsHelper.GetBool("OfficeRTF", true);

            ArchiveZIP = SettingsHelper.GetBool("ArchiveZIP", true);
            ArchiveRAR = SettingsHelper.GetBool("ArchiveRAR", true);
            ArchiveGZIP = SettingsHelper.GetBool("ArchiveGZIP", true);
            ArchiveTAR = SettingsHelper.GetBool("ArchiveTAR", true);
            ArchiveBZIP2 = SettingsHelper.GetBool("ArchiveBZIP2", true);

            // GetString returns stored text as it is, so an empty stored Language stays empty and
            // does not become "en-US".
            Language = SettingsHelper.GetString("Language", "en-US");
        }

        /// <summary>
        /// bool.ToString writes "True" or "False", which GetBool parses back. Each key must match
        /// the name the constructor reads, or the saved value is never loaded again.
        /// </summary>
        public void Save()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            values["ShowLineNumbers"] = ShowLineNumbers.ToString();
            values["IncludeFilenameForCopySave"] = IncludeFilenameForCopySave.ToString();
            values["ShowMessageOnSucess"] = ShowMessageOnSucess.ToString();
            values["ShowReplaceConfirmation"] = ShowReplaceConfirmation.ToString();

            values["OfficeWord"] = OfficeWord.ToString();
            values["OfficeExcel"] = OfficeExcel.ToString();
            values["OfficePowerpoint"] = OfficePowerpoint.ToString();
            values["OfficePDF"] = OfficePDF.ToString();
            values["OfficeRTF"] = OfficeRTF.ToString();

            values["ArchiveZIP"] = ArchiveZIP.ToString();
            values["ArchiveRAR"] = ArchiveRAR.ToString();
            values["ArchiveGZIP"] = ArchiveGZIP.ToString();
            values["ArchiveTAR"] = ArchiveTAR.ToString();
            values["ArchiveBZIP2"] = ArchiveBZIP2.ToString();

            values["Language"] = Language;
            SettingsHelper.SaveValues(values);
        }
    }
}
