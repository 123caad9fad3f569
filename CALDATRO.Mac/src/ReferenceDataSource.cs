/*
 * Feeds an outline view from a list of reference view models. A null item means the root, whose
 * children are the References entries. Any other item is a view model whose Children list supplies
 * the next level down.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
	public class tblReferenceOutlineDataSource : NSOutlineViewDataSource
	{
		public List<ReferenceOutlineViewModel> References = new List<ReferenceOutlineViewModel>();

		public tblReferenceOutlineDataSource()
		{
		}

		public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
		{
			if (item == null)
			{
				return References.Count;
			}
			else
			{
				return ((ReferenceOutlineViewModel)item).Children.Count;
			}
		}

		public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
		{
			if (item == null)
			{
				// The model is handed to the outline view as an NSObject, and the view passes it
				// back later as item, where the casts in these methods recover it.
				return NSObject.FromObject(References[Convert.ToInt32(childIndex)]);
			}
			else
			{
				return ((ReferenceOutlineViewModel)item).Children[Convert.ToInt32(childIndex)];
			}
		}

		public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
		{
			if (item == null)
			{
				return References[0].HasChildren;
			}
			else
			{
				try
				{

					// A failed cast or an exception from HasChildren makes the row non-expandable
					// instead of propagating.
					return ((ReferenceOutlineViewModel)item).HasChildren;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}
	}
}
