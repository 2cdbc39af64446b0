/*
 * Saves and loads object graphs with BinaryFormatter. It also converts between WPF BitmapSource
 * and System.Drawing Bitmap through PNG streams, which the model classes use to carry their images
 * across a save. Enregistrer lets errors propagate to the caller. Charger limits the types it will
 * bind through a nested binder and turns any failure into default(T).
 */
using WeldaTix.Model.Images;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Media.Imaging;

namespace WeldaTix.Model
{
    class Serialization
    {
        public static void Enregistrer(Object toSave, string path)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream stream = null;
            try
            {
                // FileMode.Create truncates an existing file before writing.
                stream = new FileStream(path, FileMode.Create, FileAccess.Write);
                formatter.Serialize(stream, toSave);
                stream.Flush();
            }
            catch
            {
                // Rethrows unchanged; the finally block still closes the stream.
                throw;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }
        public static T Charger<T>(string path)
        {
            BinaryFormatter formatter = new BinaryFormatter();
            // Every type named in the file goes through this binder before an instance of it is
            // made.
            formatter.Binder = new TypesEnregistresBinder();
            FileStream stream = null;
            try
            {
                stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                return (T)formatter.Deserialize(stream);
            }
            catch
            {
                // A missing file, a refused type, corrupt data or a wrong cast all yield
                // default(T), which is null for reference types, so callers must check the result.
                return default(T);
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
        }


        public static BitmapSource BitmapToBitmapSource(Bitmap source)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                // Encodes to PNG and reads it back. CacheOption.OnLoad makes the decode happen
                // during EndInit, so the stream can be disposed on return.
                source.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                stream.Position = 0;
                BitmapImage bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = stream;
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                return bitmapImage;
            }
        }
        public static Bitmap BitmapFromSource(BitmapSource source)
        {
            using (MemoryStream outStream = new MemoryStream())
            {
                BitmapEncoder enc = new PngBitmapEncoder();
                enc.Frames.Add(BitmapFrame.Create(source));
                enc.Save(outStream);
                // A Bitmap built on a stream keeps needing that stream, so a copy is returned and
                // the stream-backed bitmap is disposed.
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(outStream);

                using (bitmap)
                    return new Bitmap(bitmap);
            }
        }

        /// <summary>
        /// A la lecture, n'accepte que les types que les modèles du programme enregistrent : ceux du
        /// programme, les types simples, les collections génériques, Uri, Bitmap et Point. Tout
        /// autre type d'un fichier ouvert est refusé.
        /// </summary>
        private class TypesEnregistresBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // A name that cannot be resolved to a type is refused as well.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !Autorise(type))
                    throw new SerializationException(typeName);
                return type;
            }

            private static bool Autorise(Type type)
            {
                // Arrays are judged by their element type; generic types are judged by each type
                // argument as well as by the type itself.
                if (type.IsArray)
                    return Autorise(type.GetElementType());
                if (type.IsGenericType && !type.GetGenericArguments().All(Autorise))
                    return false;
                return type.Assembly == typeof(Serialization).Assembly || type.IsPrimitive || type.IsEnum
                    || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                    || type == typeof(Uri) || type == typeof(Bitmap) || type == typeof(System.Windows.Point)
                    || type.Namespace == "System.Collections.Generic" || type.Namespace == "System.Collections.ObjectModel"
                    || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>));
            }
        }
    }
}
