/*
 * Holds the Win32 registered-message names of the common dialogs and the DDE system topic and item
 * names as strings. They are instance fields and not constants, so an object must be created to
 * read them.
 */
namespace Microsoft.WIC.DeskMan.Common
{
    public class WinStringConst
    {
        /// <summary>
        /// These common-dialog names are the strings passed to RegisterWindowMessage to get a
        /// message id.
        /// </summary>
        public string LBSELCHSTRING = "commdlg_LBSelChangedNotify";
        public string SHAREVISTRING = "commdlg_ShareViolation";
        public string FILEOKSTRING = "commdlg_FileNameOK";
        public string COLOROKSTRING = "commdlg_ColorOK";
        public string SETRGBSTRING = "commdlg_SetRGBColor";
        public string HELPMSGSTRING = "commdlg_help";
        public string FINDMSGSTRING = "commdlg_FindReplace";

        /// <summary>
        /// The DDE system topic name and its standard item names.
        /// </summary>
        public string SZDDESYS_TOPIC = "System";
        public string SZDDESYS_ITEM_TOPICS = "Topics";
        public string SZDDESYS_ITEM_SYSITEMS = "SysItems";
        public string SZDDESYS_ITEM_RTNMSG = "ReturnMessage";
        public string SZDDESYS_ITEM_STATUS = "Status";
        public string SZDDESYS_ITEM_FORMATS = "Formats";
        public string SZDDESYS_ITEM_HELP = "Help";
        public string SZDDE_ITEM_ITEMLIST = "TopicItemList";
    }
}
