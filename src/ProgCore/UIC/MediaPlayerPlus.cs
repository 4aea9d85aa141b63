/*
 * Empty player types that the platform's playback engines creator takes and returns.
 */
namespace UIC.Engines.ProgEngine.UIPlayerForProgEngine.MediaPlayerPlus
{
	public class BaseUIPlayerImplementation { }
	public class MediaPlayerOwnerForEngine { }
}
