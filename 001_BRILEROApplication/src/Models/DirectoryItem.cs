using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using APTAT.Common;

namespace BRILERO.Application.Models
{
    /// <summary>
    /// A node of a discovery tree (domain or workgroup, organisational unit, computer) with a
    /// tri-state selection: selecting a node selects its loaded children, and a parent reads true,
    /// false or null (mixed) from its children. Items is null for a computer and { null } for a
    /// node whose children are not loaded yet.
    /// </summary>
    public class DirectoryItem : DomainObject
    {
        #region Fields

        private DirectoryItem[] _items;
        private bool? _isSelected = false;
        private DirectoryItem _parent;
        private Collection<Action> _mementoActions;

        #endregion

        #region Properties

        public string Name { get; set; }

        public DirectoryItemType Type { get; set; }

        /// <summary>
        /// Where the node is found: the distinguished name of a directory node, the workgroup name
        /// of a workgroup.
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Called after the user changes a selection.
        /// </summary>
        public Action SelectAction { get; set; }

        /// <summary>
        /// Loaded children take the node's selection, selection action and memento.
        /// </summary>
        public DirectoryItem[] Items
        {
            get { return _items; }
            set
            {
                _items = value;
                foreach (var child in Children)
                {
                    child._parent = this;
                    child._mementoActions = _mementoActions;
                    if (_isSelected.HasValue)
                    {
                        child.SetIsSelected(_isSelected, true, false);
                    }
                }
                RaisePropertyChanged("Items");
            }
        }

        public bool? IsSelected
        {
            get { return _isSelected; }
            set
            {
                SetIsSelected(value, true, true);
                SelectAction?.Invoke();
            }
        }

        private IEnumerable<DirectoryItem> Children
        {
            get { return (_items ?? new DirectoryItem[0]).Where(i => i != null); }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The selected computers below this node (or the node itself).
        /// </summary>
        public IEnumerable<DeploymentItem> GetSelectedItems()
        {
            if (_items == null)
            {
                return _isSelected == true ? new[] { new DeploymentItem { Name = Name } } : new DeploymentItem[0];
            }
            return Children.SelectMany(c => c.GetSelectedItems()).ToArray();
        }

        /// <summary>
        /// From now on every selection change in this tree adds its undo at the start of the list,
        /// so running the list in order restores the selection of this moment.
        /// </summary>
        public void SetMementoActions(Collection<Action> actions)
        {
            _mementoActions = actions;
            foreach (var child in Children)
            {
                child.SetMementoActions(actions);
            }
        }

        #endregion

        #region Private methods

        private void SetIsSelected(bool? value, bool updateChildren, bool updateParent)
        {
            if (value == _isSelected)
            {
                return;
            }
            var previous = _isSelected;
            _mementoActions?.Insert(0, () =>
            {
                _isSelected = previous;
                RaisePropertyChanged("IsSelected");
            });
            _isSelected = value;
            if (updateChildren && value.HasValue)
            {
                foreach (var child in Children)
                {
                    child.SetIsSelected(value, true, false);
                }
            }
            if (updateParent && _parent != null)
            {
                var states = _parent.Children.Select(c => c._isSelected).Distinct().ToArray();
                _parent.SetIsSelected(states.Length == 1 ? states[0] : null, false, true);
            }
            RaisePropertyChanged("IsSelected");
        }

        #endregion
    }
}
