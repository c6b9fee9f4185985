/*
 * Keeps a list of reservations, each pairing a holder object with a reserved amount; ItemContainer
 * adds and removes them and subtracts their sum from its stack count.
 */
using System.Collections.Generic;

public class ItemContainerMultiLock
{
	public class Reference
	{
		public object ReferencedObject;

		public int Value;
	}

	public List<Reference> References = new List<Reference>();

	public bool ContainsReference(object referencedObject)
	{
		foreach (Reference reference in References)
		{
			// Matches by reference, since both sides are typed object.
			if (reference.ReferencedObject == referencedObject)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Does not check for an existing entry, so one holder can appear twice.
	/// </summary>
	public void AddReference(object referencedObject, int useCount)
	{
		References.Add(new Reference
		{
			ReferencedObject = referencedObject,
			Value = useCount
		});
	}

	public void RemoveReference(object referencedObject)
	{
		// Removes only the first matching entry.
		for (int i = 0; i < References.Count; i++)
		{
			if (References[i].ReferencedObject == referencedObject)
			{
				References.RemoveAt(i);
				break;
			}
		}
	}

	public List<object> GetReferencedObjects()
	{
		List<object> list = new List<object>();
		using (List<Reference>.Enumerator enumerator = References.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Reference current = enumerator.Current;
				list.Add(current.ReferencedObject);
			}
		}
		return list;
	}

	/// <summary>
	/// Sum of all reserved values, or 0 when the list is empty.
	/// </summary>
	public int GetFullValue()
	{
		int fullValue = 0;
		using (List<Reference>.Enumerator enumerator = References.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				Reference current = enumerator.Current;
				fullValue += current.Value;
			}
			return fullValue;
		}
	}
}
