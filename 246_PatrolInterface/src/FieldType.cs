/*
 * Lists the kinds of content a field may carry, from plain text to media.
 */
namespace PatrolInterface
{
    public enum FieldType
    {
        text,
        file,
        wavAudio,
        mp3Audio,
        mp4Video,
        img
    }
}
