/*
 * Converts objects to and from JSON with DataContractJsonSerializer, as strings or files, in
 * UTF-8. The deserializing methods return null rather than throwing when content does not parse.
 * Null arguments and file errors still throw.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;


namespace StandardUtility.Serializer
{
   public static class JSONSerializer
   {
      public static string Serialize<T>(this T obj) where T : class, new()
      {
         if (obj == null)
         {
            throw new ArgumentNullException(nameof(obj));
         }

         DataContractJsonSerializer js = new DataContractJsonSerializer(typeof(T));
         using (MemoryStream ms = new MemoryStream())
         {
            using (StreamWriter sw = new StreamWriter(ms))
            {
               // WriteObject writes UTF-8 bytes straight into the memory stream, and the array is
               // taken before the writers are disposed.
               js.WriteObject(sw.BaseStream, obj);
               return Encoding.UTF8.GetString(ms.ToArray());
            }
         }
      }

      public static void SerializeToFile<T>(this T obj, string jsonFilPath) where T : class, new()
      {
         if (obj == null)
         {
            throw new ArgumentNullException(nameof(obj));
         }

         DataContractJsonSerializer js = new DataContractJsonSerializer(typeof(T));

         // Creates the file or truncates an existing one.
         using (StreamWriter sw = new StreamWriter(jsonFilPath))
         {
            js.WriteObject(sw.BaseStream, obj);
            sw.Close();
         }
      }

      public static T Deserialize<T>(this string json) where T : class, new()
      {
         if (json == null)
         {
            throw new ArgumentNullException(nameof(json));
         }

         DataContractJsonSerializer js = new DataContractJsonSerializer(typeof(T));
         using (MemoryStream ms = new MemoryStream())
         {
            using (StreamWriter sw = new StreamWriter(ms))
            {
               // The text is re-encoded to UTF-8 and rewound so that ReadObject starts from the
               // first byte.
               sw.Write(json);
               sw.Flush();
               ms.Position = 0;
               try
               {
                  return (T)js.ReadObject(ms);
               }
               catch
               { }
            }
         }

         return null;
      }

      public static T DeserializeFromFile<T>(this string jsonFile) where T : class, new()
      {
         if (jsonFile == null)
         {
            throw new ArgumentNullException(nameof(jsonFile));
         }
         // A missing or unreadable file throws here, outside the try below.
         var oFileStream = File.ReadAllBytes(jsonFile);
         // Decodes as UTF-8, the encoding that SerializeToFile writes.
         string json = Encoding.UTF8.GetString(oFileStream);
         
         try
         {
            // Deserialize already returns null on bad content, so this catch is a second guard.
            return Deserialize<T>(json);  
         }
         catch(Exception)
         {
            return null;
         }

      }
   }
}
