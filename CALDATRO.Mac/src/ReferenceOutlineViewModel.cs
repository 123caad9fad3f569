/*
 * Wraps a reference for an outline view and builds one CitationOutlineViewModel child for each of
 * its citations at construction.
 */
using System.Collections.Generic;
using AppKit;
using Foundation;
using CALDATRO.Client;

namespace CALDATRO.Mac
{

    public class ReferenceOutlineViewModel : NSObject
    {
        protected Reference _reference;
        protected IList<CitationOutlineViewModel> _citations = new List<CitationOutlineViewModel>();

        public ReferenceOutlineViewModel(Reference myRef)
        {
            _reference = myRef;

            foreach (Citation citation in myRef.Citations)
            {
                _citations.Add(new CitationOutlineViewModel(citation));
            }
        }

        public Reference Reference
        {
            get
            {
                return _reference;
            }
        }

        public IList<CitationOutlineViewModel> Children
        {
            get
            {
                return _citations;
            }
            set
            {
                _citations = value;
            }
        }

        /// <summary>
        /// Reads the reference's live Citations count rather than Children, so the two can disagree
        /// if either changes after construction.
        /// </summary>
        public bool HasChildren
        {
            get
            {
                return (_reference.Citations.Count > 0);
            }
        }
    }
}
