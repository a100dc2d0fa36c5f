/*
 * Reads and writes key=value entries grouped under [Section] headers in INI-style text, either
 * directly against a file or on a string array that the caller loads and saves. Read_ini_String
 * and Write_ini_String both go through Read_Line, which reads the whole file, finds the first
 * matching header and the key below it, and in write mode rewrites the whole file. The array
 * overloads of Read_Config and Write_Config work on lines the caller got from Read_Config(path)
 * and then saves back with Write_Config(path, lines), which writes only to a file that already
 * exists. W_str and R_str escape and restore backslashes and line breaks so that a value fits on
 * one line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
namespace 串口调试
{
    /// <summary>
    /// INI文件读写类。Section:“[Section]”；
    /// Key:为要读写键值的元素名；Value：只在写入时有意义，为要修改的键值
    /// Read_ini_String("D:\Config.ini", "SMS-PIC", "Count", "0")//读配置文件元素，存在返回该元素值，不存在返回配置元素为Value的值
    /// Write_ini_String("D:\Config.ini", "SMS-PIC", "Count", "1")//写配置文件元素。此元素存在则会修改为Value的值，不存在则添加该元素。
    /// </summary>
    public class Read_ini
    {
        /// <summary>
        /// 读取INI文件
        /// </summary>
        /// <param name="Write">是否写入</param>
        /// <param name="filePath"> 文件路径</param>
        /// <param name="Section">项目名（如 [TypeName] ）</param>
        /// <param name="Key">键</param>
        /// <param name="Value">写入的值</param>
        /// <returns>读取到的值/写入的对应ini内容</returns>
        private static string Read_Line(bool Write, string filePath, string Section, string Key, string Value)
        {
            // Se and Ke are 1-based line numbers of the matched header and key line, with 0
            // meaning not found; Lin keeps the whole key line until the read branch strips it.
            int Se = 0, Ke = 0;
            string Lin = null;
            Section = "[" + Section + "]";
            // File.ReadAllLines throws when the file is missing, so both public methods built on
            // Read_Line need an existing file.
            string[] R_ini = File.ReadAllLines(filePath);
            for (int i = 0; i < R_ini.Length; i++)
            {
                // IndexOf(";") != 0 skips only lines whose first character is ';'; a semicolon
                // later in a line does not make that line a comment.
                if (R_ini[i].IndexOf(";") != 0)
                {
                    // The header must match exactly, with no trimming, so a line " [A]" or "[A] "
                    // does not match Section "A".
                    if (R_ini[i] == Section)
                    {
                        Se = i + 1;
                        while (i < R_ini.Length - 1)
                        {
                            i++;
                            if (R_ini[i].IndexOf(";") != 0)
                            {
                                // The line is split at its first '=' and only the name part is
                                // trimmed, so "Count = 5" matches Key "Count".
                                if (R_ini[i].Contains("=") && R_ini[i].Remove(R_ini[i].IndexOf("=")).Trim() == Key)
                                {
                                    Lin = R_ini[i];
                                    Ke = i + 1;
                                    // Setting i to the length ends the inner loop and makes the
                                    // check below short-circuit before it indexes past the end.
                                    i = R_ini.Length;
                                }
                            }
                            // Only a line that starts with '[', a new header, ends the search for
                            // the key.
                            if (i == R_ini.Length || R_ini[i].StartsWith("[")) i = R_ini.Length;
                        }
                        // This runs whether or not the key was found, so a later header with the
                        // same name is never searched.
                        i = R_ini.Length;
                    }
                }
            }
            // In write mode Lin still holds the old raw line, or null, and is returned unchanged.
            if (Write)
            {
                List<string> Wini = new List<string>();
                Wini.AddRange(R_ini);
                // Se is a 1-based line number: for a 3-line file the new header lands at index 4,
                // and Se = 5 points just past it, where the new key is added.
                if (Se == 0) { Se = R_ini.Length + 2; Wini.Add(""); Wini.Add(Section); }//不存在段段，则添加段
                // Ke = Se turns the header's 1-based number into the 0-based index right after it,
                // so a new key goes directly under the header, or is appended when the header is
                // the last line.
                if (Ke == 0) { Ke = Se; if (Wini.Count <= Ke) Wini.Add(Key + "=" + Value); else Wini.Insert(Ke, Key + "=" + Value); }//不存该键，则添加键并赋值
                else
                { if (Se != Ke) { Wini[Ke - 1] = Key + "=" + Value; } }
                // The whole file is rewritten from the list, even when only one line changed.
                File.WriteAllLines(filePath, Wini.ToArray());
            }
            else
            {
                // Everything after the first '=' is kept without trimming, so "Count = 5" returns
                // " 5".
                if (Lin != null && Se > 0 && Ke > 0 && Se != Ke) { Lin = Lin.Substring(Lin.IndexOf("=") + 1); }
            }
            return Lin;
        }
        /// <summary>
        /// 读取INI文件中段落键值对元素值
        /// </summary>
        /// <param name="filePath">INI文件路径</param>
        /// <param name="Section">元素项目</param>
        /// <param name="Key">键</param>
        /// <param name="Value">默认值</param>
        /// <returns>读取到的值</returns>
        public static string Read_ini_String(string filePath, string Section, string Key, string Value)
        {
            string Lin = Read_Line(false, filePath, Section, Key, "");
            // null means the section or the key was not found; a key with an empty value returns
            // "" instead of the default.
            if (Lin == null) Lin = Value;
            return Lin;
        }
        /// <summary>
        /// 往INI文件中段落键值对元素写入值
        /// </summary>
        /// <param name="filePath">INI文件路径</param>
        /// <param name="Section">元素项目</param>
        /// <param name="Key">键</param>
        /// <param name="Value">写入值</param>
        public static void Write_ini_String(string filePath, string Section, string Key, string Value)
        {
            Read_Line(true, filePath, Section, Key, Value);
        }
        /// <summary>
        /// 读取文件文本。
        /// </summary>
        /// <param name="filePath">文件名包括路径</param>
        /// <returns>如果文件存在，返回文件文本数组，若文件不存在，返回 null</returns>
        public static string[] Read_Config(string filePath)
        {
            if (File.Exists(filePath))
            {
                return File.ReadAllLines(filePath);
            }
            return null;
        }
        /// <summary>
        /// 写入文件文本。
        /// </summary>
        /// <param name="filePath">文件名包括路径</param>
        /// <param name="dat">文本数据</param>
        public static void Write_Config(string filePath, string[] dat)
        {
            // When the file does not exist, nothing is written and no error is raised, whereas
            // Write_ini_String throws in that case.
            if (File.Exists(filePath))
            {
                File.WriteAllLines(filePath, dat);
            }
        }
        /// <summary>
        /// 在 Config配置的文件文本中查找指定内容
        /// </summary>
        /// <param name="rdat">由Read_ini.Read_Config(FileName)读取的文本数据</param>
        /// <param name="Section">元素项目</param>
        /// <param name="Key">键</param>
        /// <param name="rValue">默认值</param>
        /// <returns>找到返回搜索值，未找到则返回默认值 rValue。</returns>
        public static string Read_Config(string[] rdat, string Section, string Key, string rValue)
        {
            // Here both the header and each line are trimmed, unlike in Read_Line, so indented
            // headers and keys still match.
            Section = "[" + Section.Trim() + "]";
            Key = Key.Trim();
            for (int x = 0; x < rdat.Length; x++)
            {
                if ((rdat[x].Trim().Length > 0) && (rdat[x][0] != ';'))
                {
                    if (rdat[x].Trim() == Section)
                    {
                        x++;
                        for (; x < rdat.Length; x++)
                        {
                            if ((rdat[x].Trim().Length > 0) && rdat[x].Trim().Contains("="))
                            {
                                string line = rdat[x].Trim();
                                int eqIndex = line.IndexOf("=");
                                if (line.Substring(0, eqIndex).Trim() == Key)
                                {
                                    rValue = line.Substring(eqIndex + 1).Trim();
                                    // Any x past the end stops the inner loop and, after the outer
                                    // x++, the outer loop too; the offsets +5 and +2 only need to
                                    // exceed the length.
                                    x = rdat.Length + 5;
                                }
                            }
                            else if ((rdat[x].Trim().Length > 0) && (rdat[x].Trim()[0] == '['))
                            {
                                // A following header ends the section without a match, so rValue
                                // stays the default; lines with neither '=' nor a leading '[' are
                                // skipped.
                                x = rdat.Length + 2;
                            }
                        }
                    }
                }
            }
            return rValue;
        }
        /// <summary>
        /// 修改 Config配置的文件文本中查找指定内容
        /// </summary>
        /// <param name="dat">由Read_ini.Read_Config(FileName)读取的文本数据</param>
        /// <param name="Section">元素项目</param>
        /// <param name="Key">键</param>
        /// <param name="Value">新值</param>
        public static string[] Write_Config(string[] dat, string Section, string Key, string Value)
        {
            List<string> wdat = new List<string>();
            wdat.AddRange(dat);
            Section = "[" + Section.Trim() + "]";
            Key = Key.Trim();
            // A null or empty Value becomes "Key=", which the code below treats as a request to
            // delete the key rather than to write it.
            if ((Value != null) && (Value.Length > 0)) Value = Key + "=" + Value.Trim(); else Value = Key + "=";
            int x;
            for (x = 0; x < wdat.Count; x++)
            {
                if ((wdat[x].Trim().Length > 0) && (wdat[x][0] != ';'))
                {
                    if (wdat[x].Trim() == Section)
                    {
                        x++;
                        for (; x < wdat.Count; x++)
                        {
                            if (wdat[x].Trim().Length > 0)
                            {
                                if (wdat[x].Trim().Contains("="))
                                {
                                    string lineKey = wdat[x].Trim();
                                    lineKey = lineKey.Substring(0, lineKey.IndexOf("=")).Trim();
                                    if (lineKey == Key)
                                    {
                                        if (Value == Key + "=") { wdat.RemoveAt(x); x = wdat.Count + 5; }
                                        else { wdat[x] = Value; x = wdat.Count + 5; }
                                    }
                                }
                                else if (wdat[x].Trim()[0] == '[')
                                {
                                    // A missing key is inserted just before the next header, so it
                                    // becomes the last entry of its section; deleting a missing
                                    // key changes nothing.
                                    if (Value != Key + "=") wdat.Insert(x, Value);
                                    x = wdat.Count + 2;
                                }
                            }
                            else
                            {
                                // Blank lines inside the searched section are deleted as the scan
                                // passes them, including a blank line just before the next header;
                                // x-- keeps the index on the line that moved up.
                                wdat.RemoveAt(x); x--;
                            }
                        }
                        // Only an inner loop that ran off the end leaves x equal to Count, so this
                        // appends the key at the end of a section that is last in the text.
                        if ((x <= wdat.Count) && (Value != Key + "="))
                        {
                            wdat.Insert(x, Value); x = wdat.Count + 2;
                        }
                    }
                }
            }
            // When a section was found, x ends above Count + 1 except in a delete, which the
            // second test excludes, so this runs only when no header matched; the two inserts
            // place the header before the key at the end, with no blank line before it.
            if ((x <= wdat.Count + 1) && (Value != Key + "="))
            {
                wdat.Insert(x, Value); wdat.Insert(x, Section);
            }
            return wdat.ToArray();
        }

        public static string W_str(string dat)
        {
            if (dat != null)
            {
                // A backslash becomes "\\" and line breaks the two-character escapes, so a
                // multi-line value fits in one INI line and R_str gives back the original text.
                dat = dat.Replace("\\", "\\\\");
                // This runs after backslashes are doubled, because the other order would double
                // the backslash of each "\n" and R_str would then give back a backslash and an n
                // instead of a line break.
                dat = dat.Replace("\n", "\\n");
                dat = dat.Replace("\r", "\\r");
            }
            return dat;
        }
        /// <summary>
        /// Reverses W_str; a backslash before any other character, such as in "\t", is left as it
        /// is, and null passes through.
        /// </summary>
        public static string R_str(string dat)
        {
            if (dat != null)
            {
                // One pass from the left, so an escaped backslash before n or r stays a backslash.
                dat = Regex.Replace(dat, @"\\([\\nr])", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "r" ? "\r" : "\\");
            }
            return dat;
        }
    }
}
