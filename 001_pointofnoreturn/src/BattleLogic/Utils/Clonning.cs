/*
 * Deep-copies an object graph by binary-serializing it into a memory stream and deserializing it
 * back.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Runtime.Serialization;

namespace BattleLogic.Utils
{
	public class Clonning
	{
		public Clonning ()
		{

		}

		public static T CloneBySerialization<T>(T pItem)
		{
			using (MemoryStream stream = new MemoryStream())
			{	
				// The Clone streaming context marks the stream as a clone within the same process;
				// every object in the graph must be serializable.
				BinaryFormatter bf = new BinaryFormatter(null, new StreamingContext(StreamingContextStates.Clone));
				bf.Serialize(stream, (T)pItem);
				// Rewinds the stream so deserialization reads from the start.
				stream.Position = 0;
				
				return (T)bf.Deserialize(stream);
			}
		}
	}
}
