using System;
using System.IO;
using 串口调试;

// The library's example: each public call of Read_ini, on the INI file named by the argument.
string path = args[0];
if (!File.Exists(path)) File.WriteAllText(path, "");

// 1, 2: one key through the INI file itself.
Read_ini.Write_ini_String(path, "Serial", "Port", "COM1");
Console.WriteLine("Port=" + Read_ini.Read_ini_String(path, "Serial", "Port", "COM3"));

// 6: a multi-line value escaped into one line and back.
Read_ini.Write_ini_String(path, "Send", "Text", Read_ini.W_str("AT\r\nOK"));
Console.WriteLine("Text=" + Read_ini.R_str(Read_ini.Read_ini_String(path, "Send", "Text", "")));

// 3, 4, 5: the file's lines loaded, changed and saved, then loaded again and looked up.
string[] lines = Read_ini.Read_Config(path);
lines = Read_ini.Write_Config(lines, "Serial", "Baud", "9600");
Read_ini.Write_Config(path, lines);
string[] saved = Read_ini.Read_Config(path);
Console.WriteLine("Baud=" + Read_ini.Read_Config(saved, "Serial", "Baud", "115200"));
Console.WriteLine(string.Join(Environment.NewLine, saved));
