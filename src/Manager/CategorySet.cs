using System;
using UnityEngine;

namespace TeltaNix.Manager
{
    /// <summary>
    /// Parse from config Json data
    /// </summary>
    [Serializable]
    public class CategorySet
    {
        /// <summary>
        /// Filled from the config Json; array order gives the index SelectCategory takes.
        /// </summary>
        public Category[] set;
    }
}
