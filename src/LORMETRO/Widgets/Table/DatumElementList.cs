/*
 * Holds an append-only, ordered list of Element objects that all share one Datum. Each element is
 * created with the list position it will occupy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LORMETRO.Widgets.Table
{
    public class DatumElementList
    {
        private Datum datum;
        private Control control;
        private List<Element> list;

        public DatumElementList(Datum d)
        {
            datum = d;
            list = new List<Element>();
        }

        public int Count => list.Count;

        /// <summary>
        /// An index that is negative or past the end returns null instead of throwing.
        /// </summary>
        public Element this[int index] => index < 0 || index >= list.Count ? null : list[index];

        public Element Add(string val)
        {
            // list.Count before the add equals the new element's slot, so the third element added
            // is built with 2.
            Element e = new Element(datum, val, list.Count);
            list.Add(e);
            return e;
        }

        public Element Add()
        {
            Element e = new Element(datum, null, list.Count);
            list.Add(e);
            return e;
        }
    }
}
