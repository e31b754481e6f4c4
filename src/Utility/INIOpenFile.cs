/*
 * Plain data carriers with public fields: the outcome of an input box, the arguments a validating
 * handler receives, and the outcome of editing one INI entry.
 */
using System;

namespace LanriLin.Utility
{
	public delegate void InputBoxValidatingHandler(object sender, InputBoxValidatingArgs e);

	public class InputBoxResult
	{
		public bool OK;
		public string Text;
	}

	public class InputBoxValidatingArgs : EventArgs
	{
		public string Text;
		public string Message;
		public bool Cancel;
	}
}

namespace LanriLin.INIFileEditor
{
    public class ItemEditResult
    {
        public bool Success;
        public string SectionName;
        public string FieldName;
        public string OldFieldValue;
        public string FieldValue;

        /// <summary>
        /// A new result reads as a failed edit whose strings are all empty rather than null.
        /// </summary>
        public ItemEditResult()
        {
            Success = false;
            SectionName = "";
            FieldName = "";
            OldFieldValue = "";
            FieldValue = "";
        }
    }
}
