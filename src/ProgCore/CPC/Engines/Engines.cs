/*
 * Declares the engine type that IPlaybackEnginesCreator can make.
 */
namespace CPC.Engines
{
	public enum EPlaybackEngineType { ENGINE_TYPE_PROGENGINE }

	public class GetUrlBaseCommandResultImpl
	{
	}
}
