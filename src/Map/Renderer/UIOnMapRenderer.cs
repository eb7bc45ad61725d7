namespace Jalmeria.Map.Renderer
{
    /// <summary>
    /// An entity renderer for a UI element (like a text in an expanded cell window)
    /// </summary>
    public abstract class UIOnMapRenderer : MapEntityRenderer
    {
    }
}
