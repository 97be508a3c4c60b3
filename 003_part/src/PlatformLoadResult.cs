/*
 * Pairs a LoadResult outcome with optional loaded data. The single-argument constructor leaves
 * Data at its default value.
 */
namespace Pewter.Platform.Interfaces
{
	public enum LoadResult
	{
		Success,
		Failure,
		DataCorrupted,
		DataNotFound
	}

	public class PlatformLoadResult<T> where T : ISaveable<T>
	{
		public PlatformLoadResult(LoadResult result)
		{
			Result = result;
		}

		public PlatformLoadResult(LoadResult result, T saveGame)
		{
			Result = result;
			Data = saveGame;
		}

		public LoadResult Result { get; set; }
		public T Data { get; set; }
	}

}
