/*
 * Gathers object IDs, duplicates allowed, and hands a copy with duplicates removed to the Selector
 * base through GetIds. The static Select adds a collection and calls SetPickFirst in one step.
 */
using System;
using Library;
using System.Linq;
using ZwSoft.ZwCAD.ApplicationServices;
using ZwSoft.ZwCAD.DatabaseServices;
using Core = ZwSoft.ZwCAD.ApplicationServices.Core;

namespace ZWLibrary
{
  public class SelectorByObjectIds : Selector
  {

    private ObjectIdCollection _items = new ObjectIdCollection();

    protected override ObjectIdCollection GetIds()
    {
      ObjectIdCollection ids = new ObjectIdCollection();

      // Keeps the first occurrence of each ID in its original order: A, B, A becomes A, B.
      // Contains searches the list linearly.
      foreach (ObjectId id in _items)
      {
        if (ids.Contains(id) == false) { ids.Add(id); }
      }

      return ids;
    }

    public void Add(ObjectIdCollection items)
    {
      foreach (ObjectId item in items) { _items.Add(item); }
    }

    public void Add(ObjectId[] items)
    {
      foreach (ObjectId item in items) { _items.Add(item); }
    }

    public static void Select(ObjectIdCollection entities)
    {
      if (entities == null) { return; }
      var selector = new SelectorByObjectIds();
      selector.Add(entities);
      selector.SetPickFirst();
    }
  }
}
