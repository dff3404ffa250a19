/*
 * A Dictionary whose indexer getter inserts and returns a value built by a factory when the key is
 * missing, instead of throwing.
 */
namespace Ralmevan.CustomizableOST;

using System;
using System.Collections.Generic;

public class DefaultDictionary<TKey, TValue> : Dictionary<TKey, TValue>
{
    private readonly Func<TValue> defaultFactory;

    /// <summary>
    /// Uses TValue's parameterless constructor, so for List&lt;T&gt; or a nested DefaultDictionary
    /// each missing key gets a fresh empty instance.
    /// </summary>
    public DefaultDictionary()
        : this(Activator.CreateInstance<TValue>)
    {
    }

    public DefaultDictionary(Func<TValue> defaultFactory)
    {
        this.defaultFactory = defaultFactory;
    }

    /// <summary>
    /// This hides the base indexer, so the insert-on-read only happens when the object is accessed
    /// through a DefaultDictionary-typed reference.
    /// </summary>
    public new TValue this[TKey key]
    {
        get
        {
            if (!TryGetValue(key, out var value))
            {
                value = this.defaultFactory();
                Add(key, value);
            }

            return value;
        }
        set => base[key] = value;
    }
}
