using System.Collections.Generic;

namespace TabTale.GameServices
{
    // Key-value serializable storage interface
    public interface IKeyValueStorage
    {
        // Sets the specified key to value
        bool Store(string key, string value);

        /// <summary>
        /// Overloads are chosen by argument type: 5 stores as int, 5f as float, and 5.0 does not
        /// compile.
        /// </summary>
        bool Store(string key, float value);

        bool Store(string key, int value);

        // Gets a value by key
        bool Retrieve(string key, out string value);

        /// <summary>
        /// An out value is always assigned, even when false is returned, so check the result before
        /// using it.
        /// </summary>
        bool Retrieve(string key, out float value);

        bool Retrieve(string key, out int value);

        // Gets the list of registered keys
        IEnumerable<string> Keys { get; }

        // Saves the changes (optional)
        void Flush();
    }
}
