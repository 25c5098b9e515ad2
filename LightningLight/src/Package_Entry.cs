/*
 * Holds one package entry's device type, two file-name lists, firmware and editor version strings
 * and display name, each behind a plain get/set property with no checks.
 */
using System.Collections.Generic;

namespace LightningLight
{
    /// <summary>
    /// Being a struct, it is copied on assignment, yet both lists stay shared references; a default
    /// instance has every field null.
    /// </summary>
    struct Package_Entry
    {
        private string deviceType;
        private List<string> fileList, fullFileNameList;
        private string firmwareVer, editorVer, displayName;

        public string device
        {
            get { return deviceType; }
            set { deviceType = value; }
        }
        public List<string> list
        {
            get { return fileList; }
            set { fileList = value; }
        }
        public List<string> fullList
        {
            get { return fullFileNameList; }
            set { fullFileNameList = value; }
        }
        public string firmware
        {
            get { return firmwareVer; }
            set { firmwareVer = value; }
        }
        public string editor
        {
            get { return editorVer; }
            set { editorVer = value; }
        }
        public string display
        {
            get { return displayName; }
            set { displayName = value; }
        }
    }
}
