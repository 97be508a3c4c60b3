/*
 * Defines how saveable data writes itself to a stream and reads itself back.
 */
using System.IO;

namespace Pewter.Platform.Interfaces
{
	public interface ISaveable<T>
	{
		ISaveable<T> Load(Stream stream);

		void Save(Stream stream);
	}
}
