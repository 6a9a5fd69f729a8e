/*
 * Property list formats: Auto, Binary or Xml.
 */
namespace TabTale.Plugins.PSDK
{
    public enum plistType
    {
       Auto,
	   Binary,
	   Xml
    };
}
