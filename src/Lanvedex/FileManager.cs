namespace Lanvedex
{
	using System.IO;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters.Binary;
	using UnityEngine;

	public class FileManager
	{
		public static bool Exists(string filePath)
		{
			return File.Exists(filePath);
		}

		public static void Delete(string filePath)
		{
			File.Delete(filePath);
		}

		public static void Save(string filePath, byte[] bytes)
		{
			File.WriteAllBytes(filePath, bytes);
		}

		public static byte[] Load(string filePath)
		{
			return File.ReadAllBytes(filePath);
		}

		public static void Serialize<T>(T obj, string filePath)
		{
			FileStream fileStream = new FileStream(filePath, FileMode.Create);
			BinaryFormatter binaryFormatter = new BinaryFormatter();

			try
			{
				binaryFormatter.Serialize(fileStream, obj);
			}
			catch (SerializationException serializationException)
			{
				Debug.LogError("Failed to serialize. Reason: " + serializationException.Message);
				throw;
			}
			finally
			{
				fileStream.Close();
			}
		}

		public static T Deserialize<T>(string filePath) 
		{
			T info;

			// Open the file containing the data that you want to deserialize.
			FileStream stream = new FileStream(filePath, FileMode.Open);

			BinaryFormatter binaryFormatter = new BinaryFormatter();

			try
			{
				info = (T)binaryFormatter.Deserialize(stream);
			}
			catch (SerializationException serializationException)
			{
				Debug.LogError("Failed to deserialize. Reason: " + serializationException.Message);
				throw;
			}
			finally
			{
				stream.Close();
			}

			return info;
		}

		public static T Deserialize<T>(byte[] bites)
		{
			T info;

			Stream stream = new MemoryStream(bites);

			BinaryFormatter binaryFormatter = new BinaryFormatter();

			try
			{
				info = (T)binaryFormatter.Deserialize(stream);
			}
			catch (SerializationException serializationException)
			{
				Debug.LogError("Failed to deserialize. Reason: " + serializationException.Message);
				throw;
			}
			finally
			{
				stream.Close();
			}

			return info;
		}

		public static string GetStreamingAssetsPath()
		{
			return "jar:file://" + Application.dataPath + "!/assets";
		}

		public static string GetPersistentDataPathPath()
		{
			return "file:///" + Application.persistentDataPath;
		}
	}
}
