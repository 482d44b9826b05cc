/*
 * Records a Base64 MD5 digest of a file in PlayerPrefs, keyed by the file path, and later checks
 * the file against it. DataSerializer stores the digest after each save, checks it before each
 * load, and clears it when a file is discarded.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.IO;

namespace norletia.unity.x {
public class DataFileHasher {

    private DataFileHasher() {}

    public static void asserthash(string path) { _asserthash(path); }
    public static void persisthash(string path) { _persisthash(path); }
    public static void clean(string path) { _clean(path); }

    private static void _asserthash(string path) {
        string storedhash = PlayerPrefs.GetString(path);
        string hash = hashcode(path);
        // Throws only when both digests exist and differ; an unreadable file yields no digest and
        // passes.
        if (hash != null && storedhash != null && !hash.Equals(storedhash)) {
            throw new AssertHashException();
        }
    }

    private static void _persisthash(string path) {
        string hash = hashcode(path);
        if (hash != null) {
            PlayerPrefs.SetString(path, hash);
        } else {
            // An unreadable file leaves no stale digest behind.
            PlayerPrefs.DeleteKey(path);
        }
        PlayerPrefs.Save();
    }

    private static void _clean(string path) {
        PlayerPrefs.DeleteKey(path);
        PlayerPrefs.Save();
    }

    private static string hashcode(string path) {
        string hash = null;
        FileStream stream = null;

        try {
            stream = File.Open(path, FileMode.Open);
            MD5CryptoServiceProvider x = new MD5CryptoServiceProvider();
            byte[] bytes = x.ComputeHash(stream);
            hash = System.Convert.ToBase64String(bytes);
        } catch (System.Exception x) {
            // Any open or read failure is logged and reported as a null digest.
            DBG.m(x);
            hash = null;
        } finally {
            if (stream != null) { stream.Close(); }
        }

        return hash;
    }
}

public class AssertHashException : System.Exception {
    public AssertHashException() {}
}
}
