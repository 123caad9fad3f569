/*
 * Wraps a ReferenceType for a tree display whose leaves are buttons. Constructing a view model
 * builds its whole subtree at once from the type's Children. A button node wraps the same type as
 * its parent and has no children of its own.
 */
using System.Collections.Generic;
using Foundation;
using CALDATRO.Model;

namespace CALDATRO.Mac
{

    public class ReferenceTypeViewModel : NSObject
    {
        protected ReferenceType _referenceType;
        protected bool _isButton;
        /// <summary>
        /// Filled only by the constructor. It stays empty for button nodes.
        /// </summary>
        protected List<ReferenceTypeViewModel> _buttonChildren = new List<ReferenceTypeViewModel>();

        public ReferenceTypeViewModel(ReferenceType referenceType) : this(referenceType, false)
        {
        }

        // a terminal type expands to its "Use This Reference Type" button, any other type to its children
        protected ReferenceTypeViewModel(ReferenceType referenceType, bool isButton)
        {
            _referenceType = referenceType;
            _isButton = isButton;

            if (isButton)
            {
                return;
            }

            if (referenceType.IsTerminal)
            {
                _buttonChildren.Add(new ReferenceTypeViewModel(referenceType, true));
            }
            else
            {
                foreach (ReferenceType child in referenceType.Children)
                {
                    // Recursion goes through the public constructor, so every child builds its own
                    // subtree. A type that is neither terminal nor has children gets no button
                    // children.
                    _buttonChildren.Add(new ReferenceTypeViewModel(child));
                }
            }
        }

        public ReferenceType ReferenceType
        {
            get
            {
                return _referenceType;
            }
        }

        public bool IsButton
        {
            get
            {
                return _isButton;
            }
        }

        public List<ReferenceTypeViewModel> ButtonChildren
        {
            get
            {
                return _buttonChildren;
            }
        }

        public bool HasButtonChildren
        {
            get
            {
                // False for button nodes and for non-terminal types without children. A terminal,
                // non-button node always has exactly one child.
                return (_buttonChildren.Count > 0);
            }
        }
    }
}
