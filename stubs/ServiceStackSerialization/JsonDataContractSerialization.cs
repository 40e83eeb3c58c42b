// Stand-in for ServiceStack v3's ServiceStack.ServiceModel.Serialization (not served by any registry here):
// only the members RestClient calls, handing the JSON work on to ServiceStack.Text.
using System.IO;
using ServiceStack.Text;

namespace ServiceStack.ServiceModel.Serialization
{
    public class JsonDataContractSerializer
    {
        public static JsonDataContractSerializer Instance = new JsonDataContractSerializer();

        public void SerializeToStream<T>(T obj, Stream stream)
        {
            JsonSerializer.SerializeToStream(obj, stream);
        }
    }

    public class JsonDataContractDeserializer
    {
        public static JsonDataContractDeserializer Instance = new JsonDataContractDeserializer();

        public T DeserializeFromStream<T>(Stream stream)
        {
            return JsonSerializer.DeserializeFromStream<T>(stream);
        }
    }
}
