// Stand-in for FMOD for Unity (FMODUnity.EventRefAttribute): marks a string field as the path of
// an FMOD event.
namespace FMODUnity
{
    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class EventRefAttribute : System.Attribute
    {
    }
}
