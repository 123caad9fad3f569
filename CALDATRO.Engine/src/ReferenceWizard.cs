using System;
using System.Collections.Generic;
using CALDATRO.Model;
using System.Linq;
using Newtonsoft.Json;

namespace CALDATRO.Engine
{
	/// <summary>
	/// Steps a user through the rules of one reference type. Every edit writes into Rules and then
	/// rebuilds the reference from them. Rules are addressed by SortOrder, not by ReferenceRuleId.
	/// </summary>
	public class ReferenceWizard
	{
		private bool _canCreate;
		private ReferenceEngine _referenceEngine;

		private bool _isExistingReference;
		private Reference _existingReference;

		public ReferenceType Type { get; set; }
		public List<ReferenceRule> Rules { get; set; }

		public bool CanCreate
		{
			get { return _canCreate; }
		}

		public List<ReferenceRule> VisibleRules
		{
			get { return (from visibleRules in Rules where visibleRules.IsVisible select visibleRules).ToList(); }
		}

		public List<ReferenceRule> ViewableRules
		{
			get { return _viewableRules; }
		}

		private Reference _reference = new Reference();

		public Reference Reference
		{
			get 
			{
				// When editing, the caller's object is kept and the freshly built values are
				// copied onto it. Any field not listed here stays as it was loaded.
				if(_isExistingReference)
				{
					_existingReference.FormatVersionID = _reference.FormatVersionID;
					_existingReference.FormatID = _reference.FormatID;
					_existingReference.CitationType = _reference.CitationType;
					_existingReference.Value = _reference.Value;
					_existingReference.DefaultName = _reference.DefaultName;
					_existingReference.OrderByValue = _reference.OrderByValue;
					_existingReference.LegacyReferenceData = _reference.LegacyReferenceData;
					_existingReference.PrintOnReferencePage = _reference.PrintOnReferencePage;
					_existingReference.Rules = _reference.Rules;
					_existingReference.RuleData = _reference.RuleData;
					_existingReference.RuleDataName = _reference.RuleDataName;
					_existingReference.ReferenceTypeID = _reference.ReferenceTypeID;
					return _existingReference;
				}
				else
				{
					return _reference;
				}
			}
		}

		private List<ReferenceRule> _viewableRules = new List<ReferenceRule>();

		public ReferenceWizard(int referenceTypeId)
		{
			// The type must load first, since LoadRules reads Type.ReferenceTypeId.
			LoadReferenceType(referenceTypeId);
			LoadRules();
			UpdateReference();
		}

		public ReferenceWizard(Reference reference)
		{
			_isExistingReference = true;
			_existingReference = reference;
			LoadReferenceType(reference.ReferenceTypeID);
			LoadRules();
			// Until a replayed edit rebuilds it, _reference is the loaded object itself.
			_reference = reference;
			LoadExistingReference(reference);
		}


		public void UpdateItem(int id, string value)
		{
			ReferenceRule r = (from x in Rules where x.SortOrder==id select x).FirstOrDefault();
			if(r != null)
			{
				r.Data = value;
			}
			UpdateReference();
		}

		public void UpdateQuestion(int id, bool value)
		{
			// Every rule after the question is hidden and later answers are cleared, so the
			// branches below are decided again. RefreshStatus then shows whatever MarkSkips leaves
			// unskipped.
			foreach (ReferenceRule by in (from r in Rules where r.SortOrder>id select r))
			{
				if(by.ItemType == (int)Enums.ReferenceRuleItemType.Question)
				{
					by.Data = "";
				}

				by.IsVisible = false;
			}

			ReferenceRule d = (from x in Rules where x.SortOrder==id select x).FirstOrDefault();
			if(d != null)
			{
				// Stored as "1" or "0".
				d.Data = Convert.ToInt32(value).ToString();
				MarkSkips(id, value);
			}
			RefreshStatus();
			UpdateReference();
		}

		public void UpdateName(int id, int index, int position, string value)
		{
			ReferenceRule r = (from x in Rules where x.SortOrder==id select x).FirstOrDefault();
			// At most one blank name is added per call, so index may be at most the current count.
			// id must match some rule's SortOrder.
			if(r.Names.Count < index + 1)
			{
				r.Names.Add(new ReferenceRuleDataName()
					{
						FirstName = "",
						MiddleName = "",
						LastName = "",
						Identifier = ""
					});
			}

			// A position outside 0 to 3 changes nothing, though the blank slot is still added.
			switch(position)
			{
				case 0:
					{
						r.Names[index].FirstName = value;
						break;
					}
				case 1:
					{
						r.Names[index].MiddleName = value;
						break;
					}
				case 2:
					{
						r.Names[index].LastName = value;
						break;
					}
				case 3:
					{
						r.Names[index].Identifier = value;
						break;
					}
			}

			// For rules that branch, more than one name takes the yes path.
			if(r.QYNext > 0)
			{
				if(r.Names.Count > 1)
				{
					MarkSkips(id, true);
				}
				else
				{
					MarkSkips(id, false);
				}
			}

			RefreshStatus();
			UpdateReference();
		}

		public void RemoveName(int id, int index)
		{
			ReferenceRule r = (from x in Rules where x.SortOrder==id select x).FirstOrDefault();
			// An index past the end is ignored.
			if(r.Names.Count >= index + 1)
			{
				r.Names.RemoveAt(index);
			}
			RefreshStatus();
			UpdateReference();
		}
			
		/// <summary>
		/// Saved values are replayed through the public update methods, so skips and visibility are
		/// worked out again in rule order.
		/// </summary>
		private void LoadExistingReference(Reference existingReference)
		{
			foreach (ReferenceRule rule in ViewableRules)
			{
				ReferenceRuleData r = (from x in existingReference.RuleData where x.ReferenceRuleID==rule.ReferenceRuleId select x).FirstOrDefault();
				List<ReferenceRuleDataName> names = (from x in existingReference.RuleDataName where x.ReferenceRuleID==rule.ReferenceRuleId select x).ToList();
				ReferenceRule matchedRule = (from x in existingReference.Rules where x.ReferenceRuleId==rule.ReferenceRuleId && x.SortOrder==rule.SortOrder select x).FirstOrDefault();
				ReferenceRule matchedRuleIsVisible = (from x in ViewableRules where x.ReferenceRuleId==rule.ReferenceRuleId && x.SortOrder==rule.SortOrder select x).FirstOrDefault();

				// Visibility changes as earlier questions replay, so a rule hidden by an earlier
				// answer is not restored.
				if(matchedRule != null && matchedRuleIsVisible.IsVisible)
				{
					int i;
					switch((Enums.ReferenceRuleItemType)rule.ItemType)
					{
						case Enums.ReferenceRuleItemType.Item:
							{
								UpdateItem(matchedRule.SortOrder, r.Value);
								break;
							}
						case Enums.ReferenceRuleItemType.Question:
							{
								// Any failure while replaying the answer, not only a conversion,
								// surfaces with this message.
								try
								{
									if(r.ValueBool != null)
									{
										UpdateQuestion(matchedRule.SortOrder, (bool)r.ValueBool);
									}
								}
								catch(Exception)
								{
									throw new Exception("Can't convert [" + r.Value + "] to a boolean");
								}
								break;
							}
						case Enums.ReferenceRuleItemType.Name:
							{
								i = 0;
								// Plain names replay only first, middle and last names, so the
								// identifier stays blank.
								foreach(ReferenceRuleDataName name in names)
								{
									UpdateName(matchedRule.SortOrder, i, 0, name.FirstName);
									UpdateName(matchedRule.SortOrder, i, 1, name.MiddleName);
									UpdateName(matchedRule.SortOrder, i, 2, name.LastName);
									i++;
								}
								break;
							}
						case Enums.ReferenceRuleItemType.NameWithIdentifier:
							{
								i = 0;
								foreach(ReferenceRuleDataName name in names)
								{
									UpdateName(matchedRule.SortOrder, i, 0, name.FirstName);
									UpdateName(matchedRule.SortOrder, i, 1, name.MiddleName);
									UpdateName(matchedRule.SortOrder, i, 2, name.LastName);
									UpdateName(matchedRule.SortOrder, i, 3, name.Identifier);
									i++;
								}
								break;
							}
					}
				}
			}

		}

		private void LoadReferenceType(int referenceTypeId)
		{
			ReferenceTypeEngine rte = new ReferenceTypeEngine("");
			Type = rte.GetReferenceType(referenceTypeId);
		}

		private void LoadRules()
		{
			ReferenceTypeEngine rte = new ReferenceTypeEngine("");
			Rules = rte.GetRulesForReferenceType(Type.ReferenceTypeId);
			// Taken once here; later skips don't change this list.
			_viewableRules = (from viewableRules in Rules where viewableRules.ItemType != (int)Enums.ReferenceRuleItemType.Literal && !viewableRules.IsDuplicate && !viewableRules.IsSkipped select viewableRules).ToList();
			RefreshStatus();
		}

		/// <summary>
		/// Clears skips from the answered rule to the end, then applies its yes or no branch.
		/// </summary>
		private void MarkSkips(int id, bool result)
		{
			bool test = true;
			int rulePosition = 0;
			foreach (ReferenceRule r in Rules)
			{
				if(r.SortOrder==id)
				{
					break;
				}
				rulePosition++;
			}
	
			int i = rulePosition;
			do
			{
				Rules[i].IsSkipped = false;
				i++;
			}
			while(i < Rules.Count);

			if(result == test)
			{
				MarkSkipsForRules(rulePosition, Rules[rulePosition].QYNext, Rules[rulePosition].QYTo, Rules[rulePosition].QYThen);
			}
			else
			{
				MarkSkipsForRules(rulePosition, Rules[rulePosition].QNNext, Rules[rulePosition].QNTo, Rules[rulePosition].QNThen);
			}
		}

		/// <summary>
		/// arr holds three rule ids. Rules before the first are skipped, rules from the first
		/// through the second are shown, rules before the third are skipped again, and rules from
		/// the third on stay as cleared. For example, with the question at position 3 and those ids
		/// at 5, 7 and 9, positions 4 and 8 are skipped, while 5 to 7 and 9 onward stay unskipped.
		/// Equal neighbouring ids are passed together, so a next equal to its to goes straight on
		/// to the third. An id never found runs past the end of Rules.
		/// </summary>
		private void MarkSkipsForRules(int rulePosition, int nextId, int toId, int thenId)
		{
			int[] arr = {nextId, toId, thenId};
			int i = 0;
			rulePosition++;
			do
			{
				if(Rules[rulePosition].ReferenceRuleId != arr[i])
				{
					Rules[rulePosition].IsSkipped = (i == 1) ? false : true;
					rulePosition++;
				}
				else
				{
					i++;
					if(i > 0 && i < 3)
					{
						if(arr[i] == arr[i-1])
						{
							do
							{
								i++;
							}
							while(i <= 2 && arr[i] == arr[i-1]);
						}
						rulePosition++;
					}
				}
			}
			while(i < 3);
		}

		/// <summary>
		/// This only ever sets IsVisible to true; hiding happens in UpdateQuestion.
		/// </summary>
		private void RefreshStatus()
		{

			foreach (ReferenceRule r in Rules)
			{
				if(r.ItemType == (int)Enums.ReferenceRuleItemType.Literal || r.IsDuplicate || r.IsSkipped)
				{
					//	no-op
				}
				else
				{
					r.IsVisible = true;
				}
						
				if(r.ItemType == (int)Enums.ReferenceRuleItemType.Question && string.IsNullOrEmpty(r.Data) && !r.IsSkipped)//if some question field is empty, don't allow creation
				{
					_canCreate = false;
					// Stopping here also leaves later rules unshown until this question is
					// answered. With no rules, _canCreate keeps its old value.
					break;
				}
				_canCreate = true;
			}

		}
			
		//	not using right now.
		private void LoadData(Reference reference)
		{
			foreach (ReferenceRuleData ruleData in reference.RuleData)
			{
				ReferenceRule r = (from x in Rules where x.ReferenceRuleId==ruleData.ReferenceRuleID select x).FirstOrDefault();
				r.Data = ruleData.Value;
			}

			foreach (ReferenceRuleDataName ruleDataName in reference.RuleDataName)
			{
				ReferenceRule r = (from x in Rules where x.ReferenceRuleId==ruleDataName.ReferenceRuleID select x).FirstOrDefault();
				r.Names = reference.RuleDataName;
			}

		}

		private void UpdateReference()
		{
			// Each call replaces _reference with a newly built object.
			_reference = GetRefEngine().GetReference(Type.ReferenceTypeId, Rules);
		}

		private ReferenceEngine GetRefEngine()
		{
			if (_referenceEngine == null)
				_referenceEngine = new ReferenceEngine("");
			return _referenceEngine;
		}
	}
}
