using System;
using System.Collections.Generic;

/// <summary>
/// A class that is able to store numerous RefPairs, as opposed to the singular Pair struct.
/// </summary>
/// <typeparam name="LeftType">The item on the left side.</typeparam>
/// <typeparam name="RightType">The item on the right side.</typeparam>
public class RefPairCollection<LeftType, RightType>
{
    List<RefPair<LeftType, RightType>> internalCollection = new List<RefPair<LeftType, RightType>>();

    public RefPairCollection()
    {
    }

    public bool HasPair(LeftType LeftItem, RightType RightItem)
    {
        foreach (RefPair<LeftType, RightType> pair in internalCollection)
        {
            // Throws a NullReferenceException if a stored item is null, because Equals is called
            // on the stored item.
            if (pair.LeftItem.Equals(LeftItem) && pair.RightItem.Equals(RightItem))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds the pair only if an equal pair is absent, so the list holds no duplicates added through
    /// this method.
    /// </summary>
    public void EnsureContains(LeftType LeftItem, RightType RightItem)
    {
        foreach (RefPair<LeftType, RightType> pair in internalCollection)
        {
            if (pair.LeftItem.Equals(LeftItem) && pair.RightItem.Equals(RightItem))
            {
                return;
            }
        }

        internalCollection.Add(new RefPair<LeftType, RightType>(LeftItem, RightItem));
    }

    public List<RefPair<LeftType, RightType>> GetCollectionAsList()
    {
        // Returns the inner list itself, so callers can add to it directly and skip the duplicate
        // check.
        return internalCollection;
    }
}
