using System;

namespace TeltaNix.Bridge
{
    /// <summary>
    /// A store product, set in the scene: its key and its price text.
    /// </summary>
    [Serializable]
    public class Product
    {
        public string key;
        public string price;
    }
}
