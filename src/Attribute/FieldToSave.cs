/*
 * Empty marker attribute; Building tags several of its fields with it.
 */
namespace Jalmeria.Attribute
{
	public class FieldToSave : System.Attribute
	{
	}
}
