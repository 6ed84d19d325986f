/*
 * Keeps distinct non-null strings in first-added order: the Hashtable answers membership, the
 * ArrayList holds the order, and Add and Remove change both together so they hold the same items.
 */
using System.Collections;

// A set of strings that keeps the order items were first added in.
public class BBMutableSet
{
    ArrayList items = new ArrayList();
    Hashtable lookup = new Hashtable();

    public void Add(string item)
    {
        if (item == null || lookup.Contains(item))
        {
            return;
        }
        lookup[item] = true;
        items.Add(item);
    }

    public void Remove(string item)
    {
        if (item == null || !lookup.Contains(item))
        {
            return;
        }
        lookup.Remove(item);
        items.Remove(item);
    }

    public bool Contains(string item)
    {
        if (item == null)
        {
            return false;
        }
        return lookup.Contains(item);
    }

    public ArrayList AllItems()
    {
        // Returns a copy, so changing it leaves the set as it is.
        return new ArrayList(items);
    }

    /// <summary>
    /// Non-string items go in as their ToString text, so 5 and "5" become one entry; nulls are
    /// skipped.
    /// </summary>
    public void AddItemsFromArrayList(ArrayList newItems)
    {
        if (newItems == null)
        {
            return;
        }
        foreach (object item in newItems)
        {
            if (item != null)
            {
                Add(item.ToString());
            }
        }
    }
}
