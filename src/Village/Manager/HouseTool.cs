/*
 * A map interaction tool that adds nothing to its base class.
 */
namespace Jalmeria.Village.Manager
{
  public class HouseTool : AbstractMapInteractionTool
  {
    public HouseTool()
  : base(true, false)
    {
    }
  }
}
