/*
 * Converts objects to and from XML with XmlSerializer, as strings or files. Deserializing returns
 * null when content does not match T, while null arguments and file errors throw.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace StandardUtility.Serializer
{
   public static class XMLSerializer
   {
      public static string Serialize<T>(this T obj) where T : class, new()
      {
         if (obj == null)
         {
            throw new ArgumentNullException(nameof(obj));
         }
         XmlSerializer ser = new XmlSerializer(typeof(T));
         // Serializing through a StringWriter makes the XML declaration name utf-16, matching the
         // in-memory string.
         using (StringWriter textWriter = new StringWriter())
         {
            ser.Serialize(textWriter, obj);
            return textWriter.ToString();
         }
      }

      /// <summary>
      /// Serializes fully into memory before opening the file, so a serialization error leaves an
      /// existing file untouched. The file is written in UTF-16, the encoding its declaration names.
      /// </summary>
      public static void SerializeToFile<T>(this T obj, string xmlFilPath) where T : class, new()
      {
         if (obj == null)
         {
            throw new ArgumentNullException(nameof(obj));
         }

         XmlSerializer ser = new XmlSerializer(typeof(T));
         using (StringWriter textWriter = new StringWriter())
         {
            ser.Serialize(textWriter, obj);

            using (StreamWriter sw = new StreamWriter(xmlFilPath, false, Encoding.Unicode))
            {
               sw.Write(textWriter.ToString());
               sw.Close();
            }
         }
      }

      public static T Deserialize<T>(this string xml) where T : class, new()
      {
         if (xml == null)
         {
            throw new ArgumentNullException(nameof(xml));
         }

         XmlSerializer ser = new XmlSerializer(typeof(T));
         // Any deserialization error, such as malformed XML or a root element that does not match
         // T, ends in null.
         using (StringReader textReader = new StringReader(xml))
         {
            try
            {
               return (T)ser.Deserialize(textReader);
            }
            catch (Exception)
            {
               return null;
            }
         }
      }

      public static T DeserializeFromFile<T>(this string xmlFile) where T : class, new()
      {
         if (xmlFile == null)
         {
            throw new ArgumentNullException(nameof(xmlFile));
         }

         // StreamReader detects the encoding from a byte order mark, and without one it assumes
         // UTF-8. The UTF-16 files that SerializeToFile writes start with a mark, so they read
         // back correctly. Read errors throw here, before the try below.
         StreamReader sr = new StreamReader(xmlFile);
         string xml = sr.ReadToEnd();
         sr.Close();

         XmlSerializer ser = new XmlSerializer(typeof(T));

         using (StringReader textReader = new StringReader(xml))
         {
            try
            {
               return (T)ser.Deserialize(textReader);
            }
            catch
            {
               return null;
            }
         }
      }
   }
}
