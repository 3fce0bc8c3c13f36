// Stand-in for the outside library Dial.IO, which no registry serves: reads an object from the XML that
// NetDataContractSerializer writes, which names the object's types.
using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace Dial.IO
{
    public static class DataStreamUtilities
    {
        /// <summary>Throws SerializationException where the data holds no such object.</summary>
        public static object Deserialize(byte[] data)
        {
            try
            {
                return new NetDataContractSerializer().ReadObject(new MemoryStream(data));
            }
            catch (XmlException e)
            {
                throw new SerializationException(e.Message, e);
            }
        }
    }
}
