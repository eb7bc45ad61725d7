namespace Jalmeria.Village.Manager
{
  /// <summary>
  /// Map tool while the villager list (top parchment) covers the map: the tab's tool stops
  /// listening, the camera does not drag and only the mouse wheel still cycles villagers.
  /// </summary>
  public class TopMovingParchmentTool : AbstractMapInteractionTool
  {
    public TopMovingParchmentTool()
  : base(false, false)
    {
    }
  }
}
