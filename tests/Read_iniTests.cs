/*
 * Tests that pin down how Read_ini reads and writes INI data, both in files on disk and in arrays
 * of lines held in memory, plus its helpers that escape line breaks. xUnit builds a new instance
 * for each test, so each test gets its own temporary directory. Ini writes the given lines there,
 * Read_ini is called, and the result or the rewritten file is compared.
 */
using System;
using System.IO;
using Xunit;
using 串口调试;

public class Read_iniTests : IDisposable
{
    private readonly string dir = Directory.CreateTempSubdirectory().FullName;

    /// <summary>
    /// Deletes the temporary directory recursively, so any file a test left in it goes too.
    /// </summary>
    public void Dispose() => Directory.Delete(dir, true);

    private string Ini(params string[] lines)
    {
        // Every call overwrites the same t.ini, so a test works on one file at a time.
        string path = Path.Combine(dir, "t.ini");
        File.WriteAllLines(path, lines);
        return path;
    }

    [Fact]
    public void Read_ini_String_returns_the_untrimmed_value_or_the_default()
    {
        // The ";k=0" comment is skipped, so "k = 1" matches the key k with its spaces trimmed,
        // while the value keeps its leading space. "AT[1]" shows that brackets inside a value do
        // not start a section.
        string f = Ini(";x=0", "[A]", ";k=0", "t=AT[1]", "k = 1", "[B]", "k=2");
        Assert.Equal(" 1", Read_ini.Read_ini_String(f, "A", "k", "D"));
        Assert.Equal("2", Read_ini.Read_ini_String(f, "B", "k", "D"));
        Assert.Equal("D", Read_ini.Read_ini_String(f, "A", "x", "D"));
        Assert.Equal("D", Read_ini.Read_ini_String(f, "C", "k", "D"));
    }

    [Fact]
    public void Write_ini_String_replaces_a_key_or_makes_it_the_first_line_of_its_section()
    {
        string f = Ini("[A]", "x=1", "[B]", "y=2");
        Read_ini.Write_ini_String(f, "A", "x", "5");
        Read_ini.Write_ini_String(f, "B", "z", "3");
        // The new key z goes straight after the [B] header, ahead of y.
        Assert.Equal(new[] { "[A]", "x=5", "[B]", "z=3", "y=2" }, File.ReadAllLines(f));
    }

    /// <summary>
    /// A missing section is appended after a blank line, and an empty section gets the key under
    /// its header.
    /// </summary>
    [Theory]
    [InlineData("[A]|x=1|y=2", "B", "k", "[A]|x=1|y=2||[B]|k=v")]
    [InlineData("[A]|x=1|[B]", "B", "k", "[A]|x=1|[B]|k=v")]
    [InlineData("[Send]|Text=AT[1]|Hex=01 02", "Send", "Hex", "[Send]|Text=AT[1]|Hex=v")]
    public void Write_ini_String_finds_the_section_and_key_it_reads_back(string before, string section, string key, string after)
    {
        string f = Ini(before.Split('|'));
        Read_ini.Write_ini_String(f, section, key, "v");
        Assert.Equal(after.Split('|'), File.ReadAllLines(f));
        Assert.Equal("v", Read_ini.Read_ini_String(f, section, key, "D"));
    }

    [Fact]
    public void Config_files_load_and_save_but_are_never_made()
    {
        string f = Ini("[A]", "k=1");
        Read_ini.Write_Config(f, new[] { "[A]", "k=2" });
        Assert.Equal(new[] { "[A]", "k=2" }, Read_ini.Read_Config(f));
        string missing = Path.Combine(dir, "missing.ini");
        Assert.Null(Read_ini.Read_Config(missing));
        Read_ini.Write_Config(missing, new[] { "[A]" });
        // Write_Config does not create a missing file.
        Assert.False(File.Exists(missing));
    }

    [Fact]
    public void Read_Config_returns_the_trimmed_value_of_the_first_section_or_the_default()
    {
        string[] lines = { ";[A]", "[A]", " k = 1 ", "[B]", "x=1", "[A]", "k=2", "x=3" };
        // Section names, keys and values are all trimmed. Only the first [A] is searched, so x=3
        // in the second [A] is never found.
        Assert.Equal("1", Read_ini.Read_Config(lines, " A ", "k ", "D"));
        Assert.Equal("D", Read_ini.Read_Config(lines, "A", "x", "D"));
        Assert.Equal("D", Read_ini.Read_Config(lines, "C", "k", "D"));
    }

    [Fact]
    public void Write_Config_sets_adds_and_deletes_keys()
    {
        string[] lines = { "[A]", "k=1", "", "[B]", "x=1" };
        Assert.Equal(new[] { "[A]", "k=2", "", "[B]", "x=1" }, Read_ini.Write_Config(lines, "A", "k", " 2 "));
        // The new key follows the section's last line that is not blank.
        Assert.Equal(new[] { "[A]", "k=1", "n=2", "[B]", "x=1" }, Read_ini.Write_Config(lines, "A", "n", "2"));
        Assert.Equal(new[] { "[A]", "k=1", "", "[B]", "x=1", "n=2" }, Read_ini.Write_Config(lines, "B", "n", "2"));
        // Unlike the file-writing case, no blank line goes before the new section.
        Assert.Equal(new[] { "[A]", "k=1", "", "[B]", "x=1", "[C]", "n=2" }, Read_ini.Write_Config(lines, "C", "n", "2"));
        // An empty value or a null value deletes the key's line.
        Assert.Equal(new[] { "[A]", "", "[B]", "x=1" }, Read_ini.Write_Config(lines, "A", "k", ""));
        Assert.Equal(new[] { "[A]", "k=1", "", "[B]" }, Read_ini.Write_Config(lines, "B", "x", null));
        // Deleting from a section that does not exist leaves the lines unchanged.
        Assert.Equal(lines, Read_ini.Write_Config(lines, "C", "n", null));
    }

    [Fact]
    public void W_str_and_R_str_escape_line_breaks_and_back()
    {
        Assert.Equal("AT\\r\\nOK", Read_ini.W_str("AT\r\nOK"));
        Assert.Equal("AT\r\nOK", Read_ini.R_str("AT\\r\\nOK"));
        Assert.Null(Read_ini.W_str(null));
        Assert.Null(Read_ini.R_str(null));
    }
}
