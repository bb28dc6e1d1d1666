/*
 * Loads and saves one settings object of type T as XML at a fixed file path.
 */
using System.IO;
using System.Xml.Serialization;

namespace Plugin.Sdk.Services
{
    public class BaseConfigurationService<T> where T : new()
    {
        private readonly string _path;
        private readonly XmlSerializer _serializer = new XmlSerializer(typeof(T));

        public BaseConfigurationService(string path)
        {
            _path = path;
        }

        /// <summary>
        /// A missing file yields a new default T instead of an error, so reads work before the
        /// first save.
        /// </summary>
        public T Get()
        {
            if (!File.Exists(_path))
            {
                return new T();
            }

            using (var stream = File.OpenRead(_path))
            {
                return (T)_serializer.Deserialize(stream);
            }
        }

        public void Save(T configuration)
        {
            // File.Create truncates any existing file, so each save replaces the whole document.
            using (var stream = File.Create(_path))
            {
                _serializer.Serialize(stream, configuration);
            }
        }
    }
}
