namespace TabTale
{
    /// <summary>
    /// A view that takes the data of one entry of a list.
    /// </summary>
    public interface IGenericListData<T>
    {
        void SetData(T data);
    }
}
