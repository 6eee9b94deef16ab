/*
 * Vertical scrolling list that accepts only ListItem children, stacking them with no gap and
 * clipping them to its bounds. Items are addressed by their subview index. Selection state lives
 * on each ListItem and is changed through selectIndex, which keeps a single selection unless
 * multiSelect is on. checkToSelect makes the fire key toggle the focused item's selection instead
 * of running its select action.
 */
namespace com.lanmevel.wm.toolkit.ui
{
    public class ListView : ScrollView
    {
        protected bool checkToSelect;
        protected bool multiSelect;

        public ListView(int width, int height)
            : this(0, 0, width, height)
        {
        }
        
        public ListView(int x, int y, int width, int height)
            : base(x, y, width, height)
        {
            setClip(true);
            setLayout(new SimpleLayout(Component.VERTICAL, 0));
        }

        /// <summary>
        /// A component that is not a ListItem is dropped without being added, which keeps the casts
        /// to ListItem in the other methods valid.
        /// </summary>
        public override void addSubview(Component c)
        {
            if (c is ListItem)
            {
                addListItem((ListItem)c);
            }
        }

        /// <summary>
        /// Returns the index of the last subview after adding, which is the new item's position.
        /// </summary>
        public int addListItem(ListItem listItem)
        {
            base.addSubview(listItem);
            return getSubviews().Count - 1;
        }

        /// <summary>
        /// Returns how many items were added, which always equals the array length.
        /// </summary>
        public int addListItems(ListItem[] listItems)
        {
            int count = 0;
            for (int i = 0; i < listItems.Length; i++)
            {
                addListItem(listItems[i]);
                count++;
            }
            return count;
        }

        public void deleteListItem(int index)
        {
            removeSubview(index);
        }

        /// <summary>
        /// Walks from the end so that removing an item does not shift the indexes still to be
        /// visited. With items 0..4 where 1 and 3 are selected, it removes 3 first and then 1.
        /// </summary>
        public void deleteSelectedItems()
        {
            int itemCount = getItemCount();
            for (int i = itemCount - 1; i >= 0; i--)
            {

                ListItem item = (ListItem)getSubview(i);
                if (item.isSelected())
                {
                    deleteListItem(i);
                }
            }
        }

        public int getItemCount()
        {
           return getSubviews().Count;
        }

        /// <summary>
        /// Returns the item's payload rather than the ListItem itself, or null for an index outside
        /// the list.
        /// </summary>
        public object getItem(int index)
        {
            object item = null;
            if (index >= 0 && index < getItemCount())
            {
                item = ((ListItem)getSubview(index)).getItem();
            }
            return item;
        }

        public object getCurrentItem()
        {
            // Returns the payload of the item at currentIndex, or null when getSubview gives no
            // item.
            ListItem item = (ListItem)getSubview(getCurrentIndex());
            if (item != null)
            {
                return item.getItem();
            }
            return null;
        }

        /// <summary>
        /// Collects the payloads of the selected items in list order.
        /// </summary>
        public System.Collections.Generic.List<object> getSelectedItems()
        {
            System.Collections.Generic.List<object> selectedItems = new System.Collections.Generic.List<object>();
            int size = this.getItemCount() ;
            for (int i = 0; i < size ; i++)
            {
                ListItem item = (ListItem)getSubview(i);
                if (item.isSelected())
                {
                    selectedItems.Add(item.getItem());
                }
            }
            return selectedItems;
        }

        public void selectIndex(int index)
        {
            selectIndex(index, true);
        }

        /// <summary>
        /// Selecting a valid index in single-select mode deselects every other item. Deselecting,
        /// or selecting with multiSelect on, changes only that one item. An out-of-range index such
        /// as -1 applies the flag to all items, but only when multiSelect is on or the flag is
        /// false, so -1 with false clears the whole list in either mode.
        /// </summary>
        public void selectIndex(int index, bool selected)
        {
            int count = getSubviews().Count;
            if (index >= 0 && index < count)
            {
                if (multiSelect || !selected)
                {
                    ((ListItem)getSubview(index)).setSelected(selected);
                }
                else
                {
                    for (int i = 0; i < count; i++)
                    {
                        ((ListItem)getSubview(i)).setSelected(i == index);
                    }
                }
            }
            else
            {
                if (multiSelect || !selected)
                {
                    for (int i = 0; i < count; i++)
                    {
                        ListItem item = (ListItem)getSubview(i);
                        item.setSelected(selected);
                    }
                }
            }
        }

        public bool isCheckToSelect()
        {
            return checkToSelect;
        }

        /// <summary>
        /// Check mode switches multiSelect on or off along with it, so toggling items with the fire
        /// key can leave several selected. A later call to setMultiSelect can override this.
        /// </summary>
        public void setCheckToSelect(bool checkToSelect)
        {
            this.checkToSelect = checkToSelect;
            this.multiSelect = checkToSelect;
        }

        public bool isMultiSelect()
        {
            return multiSelect;
        }

        public void setMultiSelect(bool multiSelect)
        {
            this.multiSelect = multiSelect;
        }

        /// <summary>
        /// VK_FIRE on a focused item either toggles its selection (check mode) or fires the
        /// item's select action. In the second case the code is swapped for CONSUMED so the base
        /// handler does not act on VK_FIRE again. In check mode it still passes through unchanged.
        /// </summary>
        public override int onKeyPressed(int keyCode)
        {
            if (keyCode == KeyConstants.VK_FIRE)
            {
                ListItem item = (ListItem)getSubview(currentIndex);
                if (item != null && item.isFocused())
                {
                    if (checkToSelect)
                    { 
                        // Toggles through selectIndex so the single- or multi-select rule still
                        // applies.
                        this.selectIndex(indexOf(item), !item.isSelected());
                    }
                    else
                    {
                        item.onKeySelectPressed();
                        keyCode = KeyConstants.CONSUMED;
                    }
                }
            }
            return base.onKeyPressed(keyCode);
        }
    }
}
