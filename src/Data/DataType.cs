/*
 * Kinds of value a data element can hold, matching JSON's six types.
 */
namespace TabTale.Data
{
    public enum DataType
    {
        String,
        Number,
        Object,
        Array,
        Boolean,
        Null
    }
}
