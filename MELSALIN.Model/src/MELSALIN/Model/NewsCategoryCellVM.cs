/*
 * Models a tree of selectable news category cells, each wrapping a NewsCategory with a (canCheck,
 * selected) pair. Selection moves both ways through two events. A cell's upSt makes its parent
 * recompute its state from its children and pass the change upward. dnSt pushes a state down to
 * every descendant. Taps run select, which checkF may refuse when deselecting, and the query
 * methods walk the tree to collect selected categories.
 */
using System;
using System.Windows.Input;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MELSALIN.Model.Core;
using Trading.Orders;

namespace MELSALIN.Model
{
	[CompilationMapping(SourceConstructFlags.ObjectType)]
	[Serializable]
	public class NewsCategoryCellVM : ViewModelBase
	{
		internal NewsCategory item;
		internal FSharpFunc<FSharpList<NewsCategoryCellVM>, bool> checkF;
		internal FSharpFunc<Tuple<bool, bool>, Unit> setSelected;
		/// <summary>
		/// Current (canCheck, selected) pair, paired with setSelected by toProp under the name
		/// CanAndSelected; writes go through setSelected.
		/// </summary>
		internal FSharpRef<Tuple<bool, bool>> _selected;
		internal Items.ObservableItems<NewsCategoryCellVM> _children;
		/// <summary>
		/// Raised with this cell's new state after a tap or a child changes it; the parent cell
		/// listens to it.
		/// </summary>
		internal FSharpEvent<bool> upSt;
		/// <summary>
		/// Triggering it sets every child to the given state and then triggers each child's own
		/// dnSt, so the state reaches all descendants.
		/// </summary>
		internal FSharpEvent<bool> dnSt;
		internal ICommand doCmd;

		/// <summary>
		/// The cell of category item over the cells of its children; selected is its first state
		/// and checkF says whether a deselection may go ahead. A tap toggles the cell; its children
		/// follow it (DnSt) and it shows itself selected while any child is (UpSt).
		/// </summary>
		public NewsCategoryCellVM(NewsCategory item, FSharpFunc<FSharpList<NewsCategoryCellVM>, bool> checkF, bool selected, FSharpList<NewsCategoryCellVM> children)
		{
			this.item = item;
			this.checkF = checkF;
			Tuple<FSharpRef<Tuple<bool, bool>>, FSharpFunc<Tuple<bool, bool>, Unit>> selProp = toProp(new Tuple<bool, bool>(item.canCheck, selected), "CanAndSelected");
			this._selected = selProp.Item1;
			this.setSelected = selProp.Item2;
			this._children = new Items.ObservableItems<NewsCategoryCellVM>();
			// The children are stored as an array, and the tree walks below read it.
			this._children._items = ListModule.ToArray(children);
			this.upSt = new FSharpEvent<bool>();
			this.dnSt = new FSharpEvent<bool>();
			foreach (NewsCategoryCellVM child in children)
			{
				NewsCategoryCellVM c = child;
				c.UpSt.AddHandler((s, v) =>
				{
					// The parent's state becomes whether any child is selected, so one selected
					// child keeps the parent selected and deselecting the last one clears it. The
					// parent then raises its own upSt, so every ancestor in turn recomputes.
					this.setSelected.Invoke(new Tuple<bool, bool>(this.item.canCheck, SeqModule.Exists(new NewsFunctions.SelectedPredicate(), this._children._items)));
					this.upSt.Trigger(this.Selected);
				});
				// One handler per child is added to this cell's dnSt. It sets the child with
				// Select, which raises no events, then cascades further down, so a downward change
				// never triggers upSt.
				this.dnSt.Publish.AddHandler((s, v) =>
				{
					c.Select(v);
					c.dnSt.Trigger(v);
				});
			}
			// A tap on the cell runs select.
			this.doCmd = VmUtil.toEverCmd(FuncConvert.FromAction<Unit>(_ => this.select()));
		}

		public string Name
		{
			get
			{
				return this.item.name;
			}
		}
		public string Category
		{
			get
			{
				return this.item.Category;
			}
		}
		public bool Selected
		{
			get
			{
				return this._selected.contents.Item2;
			}
		}	
		public Tuple<bool, bool> CanAndSelected
		{
			get
			{
				return this._selected.contents;
			}
		}
		public bool Visible
		{
			get
			{
				return this.item.canCheck;
			}
		}
		public Items.ObservableItems<NewsCategoryCellVM> Children
		{
			get
			{
				return this._children;
			}
		}
		
		public FSharpList<NewsCategoryCellVM> GetLeafCategories()
		{
			return this.getLeafCategories(this);
		}
		
		public FSharpList<string> GetAllSelectedCategories()
		{
			NewsCategoryCellVM self = this;
			FSharpList<string> first;
			// Adds this cell's category only when it is a selected inner cell. A childless cell is
			// covered by the second part alone, because getAllCategories returns the cell itself,
			// so it is not listed twice.
			if (self.Selected && self.Children._items.Length != 0)
			{
				first = FSharpList<string>.Cons(self.Category, FSharpList<string>.Empty);
			}
			else
			{
				first = FSharpList<string>.Empty;
			}
			return Operators.op_Append<string>(first, ListModule.Map<NewsCategoryCellVM, string>(new NewsFunctions.CategorySelector(), ListModule.Filter<NewsCategoryCellVM>(new NewsFunctions.SelectedSelector(), self.getAllCategories(this))));
		}
		public FSharpList<string> SelectedCategories()
		{
			// Keeps the leaves that pass SelectedFlagSelector and maps them to text with
			// CategoryNameSelector; a childless cell counts as its own leaf.
			return ListModule.Map<NewsCategoryCellVM, string>(new NewsFunctions.CategoryNameSelector(), ListModule.Filter<NewsCategoryCellVM>(new NewsFunctions.SelectedFlagSelector(), this.getLeafCategories(this)));
		}
		
		public void Select(bool sts)
		{
			// Sets only this cell's state and raises neither upSt nor dnSt, so parent and children
			// do not follow.
			this.setSelected.Invoke(new Tuple<bool, bool>(this.item.canCheck, sts));
		}

		public ICommand DoCmd
		{
			get
			{
				return this.doCmd;
			}
		}
		public IEvent<FSharpHandler<bool>, bool> UpSt
		{
			get
			{
				return this.upSt.Publish;
			}
		}
		public FSharpEvent<bool> DnSt
		{
			get
			{
				return this.dnSt;
			}
		}

		internal FSharpList<NewsCategoryCellVM> getLeafCategories(NewsCategoryCellVM target)
		{
			// A childless target is its own only leaf.
			if (target.Children._items.Length == 0)
			{
				return FSharpList<NewsCategoryCellVM>.Cons(target, FSharpList<NewsCategoryCellVM>.Empty);
			}

			NewsCategoryCellVM[] children = target.Children._items;
			FSharpList<NewsCategoryCellVM> empty = FSharpList<NewsCategoryCellVM>.Empty;
			// Folds the children into a list that starts empty, using AppendLeafCategories built
			// on this cell.
			return SeqModule.Fold<NewsCategoryCellVM, FSharpList<NewsCategoryCellVM>>(new NewsFunctions.AppendLeafCategories(this), empty, children);
		}

		internal FSharpList<NewsCategoryCellVM> getAllCategories(NewsCategoryCellVM target)
		{
			if (target.Children._items.Length == 0)
			{
				return FSharpList<NewsCategoryCellVM>.Cons(target, FSharpList<NewsCategoryCellVM>.Empty);
			}

			NewsCategoryCellVM[] children = target.Children._items;
			FSharpList<NewsCategoryCellVM> empty = FSharpList<NewsCategoryCellVM>.Empty;
			return SeqModule.Fold<NewsCategoryCellVM, FSharpList<NewsCategoryCellVM>>(new NewsFunctions.AppendAllCategories(this), empty, children);

		}

		internal void select()
		{
			NewsCategoryCellVM target = this;
			bool newState = !this.Selected;

			// Selecting always goes ahead; deselecting goes ahead only when checkF accepts the
			// leaves under this cell, and otherwise nothing changes.
			if (newState || this.checkF.Invoke(target.getLeafCategories(this)))
			{
				// The state is set before the events fire, so the parent's recount on upSt already
				// sees it; dnSt then carries the same state to all descendants.
				this.setSelected.Invoke(new Tuple<bool, bool>(this.item.canCheck, newState));
				this.upSt.Trigger(newState);
				this.dnSt.Trigger(newState);
			}
		}
	}	
}
