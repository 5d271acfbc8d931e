/*
 * Names a font asset by location together with a spacing value.
 */
namespace PellaRen
{
	public class FontDefinition
	{
		public string fontLocation;
		public float spacing;
	}
}
