/*
 * Tests IniFile against a temp file, reading back the file text after each edit to check the exact
 * lines written. Together the tests show the parsing rules: headers match without regard to case,
 * ";" lines and blank lines are not fields, a key without "=" has the empty value, and keys before
 * the first header belong to the empty section. A rewrite by SetValue or DeleteField drops blank
 * lines and the final newline, while DeleteSection keeps the final newline.
 */
using System;
using System.IO;
using LanriLin.Utility;
using Xunit;

namespace LanriLin.INIFileEditor.Tests
{
	public class IniFileTests : IDisposable
	{
		/// <summary>
		/// GetTempFileName creates an empty file; each test overwrites it and Dispose deletes it.
		/// </summary>
		private readonly string _path = Path.GetTempFileName();

		public void Dispose()
		{
			File.Delete( _path );
		}

		private IniFile Sample()
		{
			File.WriteAllText( _path, "; comment\n[Main]\nzeta=26\nalpha=1\n\n[Other]\n; note\nkey=value\n" );
			return new IniFile( _path );
		}

		[Fact]
		public void ReadsSectionsFieldsAndValues()
		{
			IniFile ini = Sample();
			Assert.Equal( new[] { "Main", "Other" }, ini.GetSectionNames() );
			// the blank line is no field, and the list ends at the next header
			Assert.Equal( new[] { "zeta", "alpha" }, ini.GetFieldNames( "Main" ) );
			// headers match without case; ";" lines are comments
			Assert.Equal( new[] { "key" }, ini.GetFieldNames( "other" ) );
			Assert.Equal( "value", ini.GetValue( "key" ) );
			Assert.Equal( "1", ini.GetValue( "Main", "alpha" ) );
			// A missing field reads as null, not as the empty string.
			Assert.Null( ini.GetValue( "Main", "missing" ) );
			// A name that includes the brackets is rejected as a section name.
			Assert.Throws<ArgumentException>( () => ini.Section = "[Main]" );
		}

		[Fact]
		public void SetValueReplacesAFieldOrAddsItBeforeTheNextHeaderOrAddsTheSection()
		{
			IniFile ini = Sample();
			// zeta is replaced in place, beta is added after alpha and before [Other], and the
			// missing section New is appended at the end with its field.
			ini.SetValue( "Main", "zeta", "27" );
			ini.SetValue( "Main", "beta", "2" );
			ini.SetValue( "New", "x", "1" );
			Assert.Equal( "; comment\n[Main]\nzeta=27\nalpha=1\nbeta=2\n[Other]\n; note\nkey=value\n[New]\nx=1", File.ReadAllText( _path ) );
		}

		[Fact]
		public void AnEmptyValueRemovesTheField()
		{
			IniFile ini = Sample();
			ini.SetValue( "Main", "zeta", "" );
			// An empty SetValue and DeleteField both remove the line, while the comment in Other
			// stays.
			ini.DeleteField( "Other", "key" );
			Assert.Equal( "; comment\n[Main]\nalpha=1\n[Other]\n; note", File.ReadAllText( _path ) );
		}

		[Fact]
		public void AKeyWithoutEqualsHasTheEmptyValueAndAValueKeepsItsEquals()
		{
			File.WriteAllText( _path, "[S]\nflag\n" );
			IniFile ini = new IniFile( _path );
			// flag has no "=" but reads as the empty value, not null.
			Assert.Equal( "", ini.GetValue( "S", "flag" ) );
			// A value that contains "=" is stored and read back whole.
			ini.SetValue( "url", "a=b" );
			Assert.Equal( "a=b", ini.GetValue( "url" ) );
			// Setting a value on a bare key rewrites that line in place with "=" and the value.
			ini.SetValue( "flag", "on" );
			Assert.Equal( "[S]\nflag=on\nurl=a=b", File.ReadAllText( _path ) );
		}

		[Fact]
		public void TheEmptySectionEditsTheKeysBeforeTheFirstHeader()
		{
			File.WriteAllText( _path, "a=1\n[S]\nb=2\n" );
			IniFile ini = new IniFile( _path );
			// a=1 belongs to the empty section: it is changed, c is added before [S], and then a
			// is removed.
			ini.SetValue( "a", "2" );
			ini.SetValue( "c", "3" );
			ini.DeleteField( "a" );
			Assert.Equal( "c=3\n[S]\nb=2", File.ReadAllText( _path ) );
		}

		[Fact]
		public void DeleteSectionRemovesTheHeaderAndItsLines()
		{
			IniFile ini = Sample();
			// Returns whether a section was removed; a missing section gives false and leaves the
			// file alone.
			Assert.True( ini.DeleteSection( "Main" ) );
			Assert.Equal( "; comment\n[Other]\n; note\nkey=value\n", File.ReadAllText( _path ) );
			Assert.False( ini.DeleteSection( "Missing" ) );
		}
	}
}
