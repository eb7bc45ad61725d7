/*
 * A map interaction tool that adds nothing to its base class.
 */
namespace Jalmeria.Village.Manager
{
  public class CraftTool : AbstractMapInteractionTool
  {
    public CraftTool()
  : base(true, false)
    {
    }
  }
}
