/*
 * Keeps each form's bounds between runs as one string value, named after the form, under the
 * current user's registry key CompanyName\ProductName\Windows. Saving writes
 * "Top,Left,Width,Height", and loading parses the fields back in the order the enum fixes.
 */
using Microsoft.Win32;
using System.Windows.Forms;

namespace LanriLin.Utility
{

    public class RegSaveUtil
    {
        private enum CoordinateArrayIndexes
        {
            Top,
            Left,
            Width,
            Height
        }

        public static void SaveFormPosition(Form form)
        {
            string company = Application.CompanyName;
            string product = Application.ProductName;
            string formName = form.Name;

            // so we know the whole format 
            if (form.WindowState != FormWindowState.Normal)
                form.WindowState = FormWindowState.Normal;

            // The form was just set to Normal, which changes it on screen, so these are
            // normal-window bounds. For example, a form at top 20, left 10, sized 800 by 600,
            // stores "20,10,800,600".
            string[] windowCoordinates = new string[4];

            windowCoordinates[(int)CoordinateArrayIndexes.Top] = form.Top.ToString();
            windowCoordinates[(int)CoordinateArrayIndexes.Left] = form.Left.ToString();
            windowCoordinates[(int)CoordinateArrayIndexes.Width] = form.Width.ToString();
            windowCoordinates[(int)CoordinateArrayIndexes.Height] = form.Height.ToString();

            string path = company + @"\" + product + @"\Windows";
            RegistryKey subKey = Registry.CurrentUser.CreateSubKey(path);
            subKey.SetValue(formName, string.Join(",", windowCoordinates));

            subKey.Close();
        }


        public static void LoadFormPosition(Form form)
        {

            string company = Application.CompanyName;
            string product = Application.ProductName;
            string formName = form.Name;

            string path = company + @"\" + product + @"\Windows";
            // CreateSubKey opens the key or creates it, so on a first run the key exists but is
            // empty.
            RegistryKey subKey = Registry.CurrentUser.CreateSubKey(path);

            try
            {
                // With nothing saved, GetValue returns null and ToString throws
                // NullReferenceException, which is caught below, so the form keeps its bounds.
                // Malformed text still throws from int.Parse.
                string[] windowCoordinates = subKey.GetValue(formName).ToString().Split(new char[] { ',' });

                form.Top = int.Parse(windowCoordinates[(int)CoordinateArrayIndexes.Top]);
                form.Left = int.Parse(windowCoordinates[(int)CoordinateArrayIndexes.Left]);
                form.Width = int.Parse(windowCoordinates[(int)CoordinateArrayIndexes.Width]);
                form.Height = int.Parse(windowCoordinates[(int)CoordinateArrayIndexes.Height]);
            }
            catch (System.NullReferenceException)
            {
            }

            subKey.Close();
        }
    }
}
