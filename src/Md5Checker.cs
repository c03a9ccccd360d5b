/*
 * Computes a file's MD5 as 32 lower-case hex digits, the form files.txt lists.
 */
using System;
using System.IO;
using System.Security.Cryptography;

public class Md5Checker {
    public static string md5file(string file) {
        using (FileStream fs = File.OpenRead(file)) {
            return Convert.ToHexStringLower(MD5.HashData(fs));
        }
    }
}
