/*
 * Feeds an outline view two levels: the root (null item) lists ReferenceTypes, and each type lists
 * its ButtonChildren.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

namespace CALDATRO.Mac
{
	public class tblReferenceTypesDataSource : NSOutlineViewDataSource
	{
		public List<ReferenceTypeViewModel> ReferenceTypes = new List<ReferenceTypeViewModel>();

		public tblReferenceTypesDataSource()
		{
		}

		public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
		{
			if (item == null)
			{
				return ReferenceTypes.Count;
			}
			else
			{
				return ((ReferenceTypeViewModel)item).ButtonChildren.Count;
			}
		}

		public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
		{
			if (item == null)
			{
				
				// Returned without wrapping, so the view model is itself the NSObject the outline
				// view later passes back as item for the casts in these methods.
				return ReferenceTypes[Convert.ToInt32(childIndex)];
				
			}
			else
			{
				return ((ReferenceTypeViewModel)item).ButtonChildren[Convert.ToInt32(childIndex)];
			}
		}

		public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
		{
			if (item == null)
			{
				// For the root, expandability follows the first type's HasButtonChildren.
				return ReferenceTypes[0].HasButtonChildren;
			}
			else
			{
				return ((ReferenceTypeViewModel)item).HasButtonChildren;
			}
		}
	}
}
