/*
 * Reads and rewrites an INI-style text file, opening it again on every call. The Section property
 * is shared state: each overload that takes a section assigns it and then calls the parameterless
 * form, so that section stays selected for later calls. Reads scan line by line for the first
 * matching header. Writes load the whole file, rebuild its lines and write them back through the
 * same stream. Deleting a field is the same as setting it to the empty value.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.IO;

namespace LanriLin.Utility
{

	public class IniFile
	{

		/// <summary>
		/// Indexes into the parts of a line split on '='.
		/// </summary>
		const int FIELD_IX = 0;
		const int VALUE_IX = 1;

		private string _fullPath;
		private string _section;

		// CONSTRUCTOR
		public IniFile(string path)
		{
			Path = path;
			Section = "";
		}

		// Property Path
		public string Path
		{
			get
			{
				return _fullPath;
			}

			set
			{
				// A missing file is created empty at once, so later opens with File.OpenText or
				// FileMode.Open find it.
				if (!File.Exists(value))
				{
					FileStream fs = File.Create(value);
					fs.Close();
				}

				_fullPath = value;
			}
		}

		public string Section
		{
			get
			{
				return _section;
			}

			set
			{
				// Brackets would break the "[name]" header patterns built from this value; the
				// empty name is allowed.
				if (Regex.IsMatch(value, "\\[|\\]"))
					throw new ArgumentException("Invalid char used in section name.");

				_section = value;
			}
		}

		public string[] GetSectionNames()
		{
			ArrayList namesList = new ArrayList();

			StreamReader reader = System.IO.File.OpenText(_fullPath);

            string line;
			while ((line = reader.ReadLine()) != null)
			{
				if (line.StartsWith("[") && line.LastIndexOf("]") > 0)
				{
					// The name runs up to the last ']': "[db]" gives LastIndexOf 3 and
					// Substring(1, 2), which is "db".
					string sectionName = line.Substring(1, line.LastIndexOf("]")-1);
					namesList.Add(sectionName);
				}
			}

			reader.Close();

			return (string[])namesList.ToArray(typeof(string));
		}

		public string[] GetFieldNames()
		{
			ArrayList namesList = new ArrayList();

			StreamReader reader = File.OpenText(Path);

			string line = "";
			bool inSection = false;

			// Lines are skipped until one starts with the bracketed Section, compared without
			// regard to case. The inner loop then takes names up to the next line starting with
			// '['. Only the first matching section is read, and a missing section yields an empty
			// array.
			while ((line = reader.ReadLine()) != null && inSection == false)
			{
				inSection = Regex.IsMatch(line, "^\\[" + Regex.Escape(Section) + "\\]", RegexOptions.IgnoreCase);

				if (inSection == true)
				{

					while ((line = reader.ReadLine()) != null)
					{
						if (line.StartsWith("["))
						{
							break;
						}
						else if (!line.StartsWith(";"))
                        { 
                            if (line.Trim().Length != 0)
                            {
                                // Text before the first '=' is kept untrimmed, so "key = v" yields
                                // "key ".
                                string fieldName = line.Split('=')[FIELD_IX];
                                namesList.Add(fieldName);
                            }
                        }
					}
				}
			}

			reader.Close();

			return (string[])namesList.ToArray(typeof(string));
		}

		public string[] GetFieldNames(string section)
		{
			Section = section;
			return GetFieldNames();
		}

		public bool SetValue(string field, string val)
		{
			bool addednew = false;

			// to obtain exclusive lock on file
			FileStream fs = new FileStream(Path, FileMode.Open);
			StreamReader sr = new StreamReader(fs);
			string content = sr.ReadToEnd();

			// Splitting on '\n' leaves '\r' on each line of a CRLF file; it is written back
			// unchanged, and the name match below strips it.
			string[] lines = content.Split('\n');

			field = field.Trim();
            // Field " port " with value "80" gives "port=80". An empty value gives "", and empty
            // lines are not copied, so the replaced line disappears.
            string newfield = (val.Length > 0)? field + "=" + val : "";

			ArrayList al = new ArrayList();
			// The empty Section has no header: its keys are the lines before the first header.
			bool foundSection = (Section.Length == 0);
			bool fieldAroundInSection = false;

			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];
				string addline = line;

				// not need to keep traversing in file
				if (addednew == false)
				{
					// start looking for the section
					if (Regex.IsMatch(line, "\\[" + Regex.Escape(Section) + "\\]", RegexOptions.IgnoreCase))
					{
						// The header pattern is not anchored and ignores case, so "[Name]"
						// anywhere in a line marks the start of the section.
						foundSection = true;

					}
					else if (foundSection == true)
					{
						// inside the section
						// A key line without "=" is the name alone, as GetFieldNames lists it.
						if (line.StartsWith(field + "=") || line.TrimEnd('\r') == field)
						{
							// Besides a bare name, only a line that starts with the trimmed name
							// directly followed by '=' matches, case-sensitively; the first such
							// line in the section is replaced.
							addline = newfield;
							addednew = true;
						}
						else if (line.StartsWith("["))
						{
							// new section encountered and no change made
							al.Add(newfield);
							// If the next header comes first, the new line goes just before it,
							// and the header itself is then copied.
							addednew = true;
						}
						else if (foundSection == true)
						{
							if (fieldAroundInSection == true)
							{
								// keep traversing for finding new spot to add field, but leave the field
								// if encounter
								al.Add(line);
								addline = newfield;
							}
						}
					}
				}

				if (addline.Length > 0)
					al.Add(addline);
			}

			// did not found the section
			if (foundSection == false)
			{
                if (Section.Length > 0)
                {
                    // A named section that never appears gets a new header, with the field
                    // appended at the end of the file.
                    al.Add("[" + Section + "]");
                    al.Add(newfield);
                    addednew = true;
                }
                else
                {
                    al.Insert(0, newfield);
                    addednew = true;
                }
			}
			// still did not add
			else if (addednew == false)
			{
				// The section was found but ran to the end of the file without the field, so the
				// field is appended last.
				al.Add(newfield);
				addednew = true;
			}

			// to write with exclusive lock
			try
			{
				// Truncating moves the position back to 0, so the rebuilt text, joined with '\n',
				// overwrites the same stream from its start.
				fs.SetLength(0);
				StreamWriter w = new StreamWriter(fs);
				string c = String.Join("\n", (string[])al.ToArray(typeof(string)));
				w.Write(c);
				w.Close();
			}
			finally
			{
				fs.Close();
			}

			// Every path above sets addednew, so the result is always true.
			return addednew;
		}

		public bool SetValue(string section, string field, string val)
		{
			Section = section;
			return SetValue(field, val);
		}

		public string GetValue(string field)
		{

			// Null means the section or field was not found, as distinct from "" for a name with
			// no '='.
			string returnValue = null;

			StreamReader reader = File.OpenText(Path);

			string line;
			bool inSection = false;

			while ((line = reader.ReadLine()) != null && inSection == false)
			{
				inSection = Regex.IsMatch(line, "\\[" + Regex.Escape(Section) + "\\]", RegexOptions.IgnoreCase);

				if (inSection == true)
				{
					while ((line = reader.ReadLine()) != null)
					{
						if (line.StartsWith("["))
						{
							break;
						}
						else if (!line.StartsWith(";"))
						{
                            if (line.Trim().Length != 0)
                            { 
                                string[] words = line.Split(new char[] { '=' }, 2);
                                // The name must match exactly, case included. The value is the
                                // rest of the line, so "a=b=c" yields "b=c", and a line without
                                // "=" has the empty value.
                                if (words[FIELD_IX] == field)
                                {
                                    returnValue = (words.Length > VALUE_IX) ? words[VALUE_IX] : "";
                                    break;
                                }
                            }
						}
					}
				}
			}

			reader.Close();

			return returnValue;
		}

		public string GetValue(string section, string field)
		{
			Section = section;
			return GetValue(field);
		}

		public bool DeleteField(string field)
		{
			// Removes the first matching line in the current section.
			return SetValue(field, "");
		}

		public bool DeleteField(string section, string field)
		{
			Section = section;
			return SetValue(field, "");
		}

		public bool DeleteSection()
		{
			bool result = false;

			// to obtain exclusive lock on file
			FileStream fs = new FileStream(Path, FileMode.Open);
			StreamReader sr = new StreamReader(fs);
			string content = sr.ReadToEnd();

			string[] lines = content.Split('\n');

			ArrayList al = new ArrayList();
			// Lines are kept while outside the section, so text before the first header always
			// stays.
			bool out_of_section = true;

			for (int i = 0; i < lines.Length; i++)
			{
				string line = lines[i];

				if (Regex.IsMatch(line, "\\[" + Regex.Escape(Section) + "\\]", RegexOptions.IgnoreCase))
				{
					// Every matching header starts a removal, so duplicate sections are all
					// dropped; the result is true if any header matched.
					out_of_section = false;
					result = true;

				}
				else if (out_of_section == false && line.StartsWith("["))
					out_of_section = true;

				// A following header sets out_of_section back to true before this check, so that
				// header line is kept.
				if (out_of_section)
					al.Add(line);
			}

			// to write with exclusive lock
			try
			{
				fs.SetLength(0);
				StreamWriter w = new StreamWriter(fs);
				string c = String.Join("\n", (string[])al.ToArray(typeof(string)));
				w.Write(c);
				w.Close();
			}
			finally
			{
				fs.Close();
			}

			return result;
		}

		public bool DeleteSection(string section)
		{
			Section = section;
			return DeleteSection();
		}

	} // class

} // namespace
