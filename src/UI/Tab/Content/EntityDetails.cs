/*
 * Base for tab contents that show one entity chosen through SetSelectedEntity.
 */
namespace Jalmeria.UI.Tab.Content
{
    using UnityEngine;

    public abstract class EntityDetails : TabContent
    {
        public abstract void SetSelectedEntity(object entity);
    }
}
