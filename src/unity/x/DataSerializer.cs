/*
 * Saves and loads objects as XML files with XmlSerializer, checking each file against the digest
 * DataFileHasher stored when the file was written. A load never throws. A missing file yields the
 * given default, and a file that fails the digest check or cannot be parsed is moved aside, after
 * which the default is returned.
 */
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Text;

namespace norletia.unity.x {
public class DataSerializer {

    private DataSerializer() {}

    public static T load<T>(string path, T defaultvalue) {
        return _load<T>(path, defaultvalue);
    }

    public static void save<T>(string path, T data) {
        _save<T>(path, data);
    }

    private static T _load<T>(string path, T defaultvalue) {
        // A missing file returns the default without moving anything or touching the stored
        // digest.
        if (!File.Exists(path)) { return defaultvalue; }

        DBG.m("<DATA LOAD>");

        T newdata = defaultvalue;
        bool ok = false;

        XmlTextReader reader = null;
        FileStream stream = null;

        try {
            DataFileHasher.asserthash(path);

            stream = File.Open(path, FileMode.Open);
            XmlSerializer x = new XmlSerializer(typeof(T));
            reader = new XmlTextReader(stream);
            // With no resolver, DTDs and external entities named in the file are not fetched.
            reader.XmlResolver = null;
            newdata = (T)x.Deserialize(reader);
            reader.Close();
            ok = true;
        }
        catch(AssertHashException) { DBG.w("<<WARNING: DATA TAMPERING DETECTED>>"); }
        catch (System.Exception x) { DBG.m(x); }
        finally {
            if (stream != null) { stream.Close(); }
            if (reader != null) { reader.Close(); }
        }
        if (!ok) {
            // For the path save.xml, the rejected file becomes save.xml.bad.xml, replacing any
            // earlier one, and its stored digest is dropped, so the next load finds no file.
            clean(path);
        }
        return newdata;
    }

    private static void _save<T>(string path, T data) {
        DBG.m("<DATA SAVE>");

        XmlTextWriter writer = null;
        FileStream stream = null;

        try {
            // The data is written beside the file first, so a failed save leaves the saved file.
            stream = File.Open(path + ".tmp", FileMode.Create);
            XmlSerializer x = new XmlSerializer(typeof(T));
            writer = new XmlTextWriter(stream, Encoding.UTF8);
            writer.Formatting = Formatting.Indented;

            x.Serialize(writer, data);

            writer.Flush();
            writer.Close();
            if (File.Exists(path)) { File.Delete(path); }
            File.Move(path + ".tmp", path);

            // The digest is taken after the move, so it matches the file the next load reads.
            DataFileHasher.persisthash(path);
        }
        catch (System.Exception x) { DBG.m(x); }
        finally {
            if (stream != null) { stream.Close(); }
            if (writer != null) { writer.Close(); }
        }
    }

    private static void clean(string path) {
        try {
            if (File.Exists(path)) {
                string badpath = path + ".bad.xml";
                if (File.Exists(badpath)) { File.Delete(badpath); }
                File.Move(path, badpath);
            }
            DataFileHasher.clean(path);
        } catch (System.Exception x) { DBG.m(x); }
    }
}
}
