using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Diagnostics;

namespace XmlProperty
{
    /// <summary>
    /// Binding list that sorts on any property whose type implements IComparable, searches by
    /// property value and can restore insertion order.
    /// </summary>
    public class TableBindingList<T> : BindingList<T>
    {

        private ListSortDirection sortDirectionValue;
        private PropertyDescriptor sortPropertyValue;

        public TableBindingList()
            : base()
        {
        }

        // This class overrides some <see cref="T:System.ComponentModel.BindingList`1" />
        // methods and raises the <see cref="E:System.ComponentModel.BindingList`1.ListChanged" /> event.
        private ArrayList sortedList;
        private ArrayList unsortedItems;

        protected override void ApplySortCore(PropertyDescriptor prop,
            ListSortDirection direction)
        {
            // Sorting on a property that is not IComparable leaves the list and the current sort
            // settings unchanged.
            sortedList = new ArrayList();
            if (prop.PropertyType.GetInterface("IComparable") != null)
            {
                sortPropertyValue = prop;
                sortDirectionValue = direction;

                // Snapshot of the order before any sort, which RemoveSortCore restores; a sort of
                // an already sorted list keeps it.
                if (unsortedItems == null)
                    unsortedItems = new ArrayList(this);

                foreach (T item in this.Items)
                {
                    object o = item;
                    sortedList.Add(prop.GetValue(o));
                }
                // Only the property values are sorted; items are then moved to match them.
                sortedList.Sort();
                if(direction==ListSortDirection.Descending)
                {
                    sortedList.Reverse();
                }

                // Each position takes the first item not yet placed whose value equals the sorted
                // value.
                for (int i = 0; i < this.Count; i++)
                {
                    int newIndex = -1;
                    for (int j = i; j < this.Count && newIndex < 0; j++)
                        if (object.Equals(prop.GetValue(this[j]), sortedList[i]))
                            newIndex = j;
                    if (newIndex >= 0 && newIndex != i)
                    {
                        T temp = this[i];
                        this[i] = this[newIndex];
                        this[newIndex] = temp;
                    }
                }
                // A single Reset tells bound controls to reload everything after the swaps.
                OnListChanged(new
                   ListChangedEventArgs(ListChangedType.Reset, -1));
            }
        }

        /// <summary>
        /// Swaps items back toward the snapshot order; snapshot items no longer in the list are
        /// dropped from it.
        /// </summary>
        protected override void RemoveSortCore()
        {
            try
            {
                if (unsortedItems != null)
                {
                    int newIndex;
                    object temp;

                    // The index advances only on a match; a removed entry shifts the next one into
                    // position i, so i must stay.
                    for (int i = 0; i < unsortedItems.Count;)
                    {
                        newIndex = IndexOf((T)unsortedItems[i]);
                        if (newIndex >= 0 && newIndex != i)
                        {
                            temp = this[i];
                            this[i] = this[newIndex];
                            this[newIndex] = (T)(temp);
                            i++;
                        }
                        else if (newIndex == i)
                        {
                            i++;
                        }
                        else
                        {
                            unsortedItems.RemoveAt(i);
                        }
                    }

                    OnListChanged(new
                       ListChangedEventArgs(ListChangedType.Reset, -1));
                    // The list is unsorted again, so the next sort takes a new snapshot and a new
                    // item is not sorted in.
                    unsortedItems = null;
                    sortPropertyValue = null;
                }
            } catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Returns the index of the first item whose property equals key, or -1 for a null key or
        /// any failure.
        /// </summary>
        protected override int FindCore(PropertyDescriptor prop, object key)
        {
            try
            {
                // Get the property info for the specified property.
                PropertyInfo propInfo = typeof(T).GetProperty(prop.Name);
                T item;

                if (key != null)
                {
                    // Loop through the items to see if the key
                    // value matches the property value.
                    for (int i = 0; i < Count; ++i)
                    {

                        item = Items[i];
                        // A null property value matches no key.
                        if (object.Equals(propInfo.GetValue(item, null), key))
                            return i;

                    }

                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.ToString());
            }
            return -1;
        }

        /// <summary>
        /// Looks the property up case-insensitively; an unknown name returns -1.
        /// </summary>
        public int Find(string property, object key)
        {
            // Check the properties for a property with the specified name.
            PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(typeof(T));
            PropertyDescriptor prop = properties.Find(property, true);

            // If there is not a match, return -1; otherwise, pass search to
            // FindCore method.
            if (prop == null)
                return -1;
            else
                return FindCore(prop, key);
        }

        /// <summary>
        /// Re-sorts when a new last item is committed while a sort is active; index 0 is excluded,
        /// so a first item never triggers it.
        /// </summary>
        public override void EndNew(int itemIndex)
        {
            // Check to see if there is an added item and whether it is new or not.
            if ((sortPropertyValue != null) && (itemIndex > 0 && itemIndex == (Count - 1)))
                ApplySortCore(sortPropertyValue, sortDirectionValue);

            // Call the base method to end the "new item" in the usual way.
            base.EndNew(itemIndex);

        }

        protected override bool SupportsSearchingCore
        {
            get { return true; }
        }

        protected override PropertyDescriptor SortPropertyCore
        {
            get { return sortPropertyValue; }
        }

        protected override ListSortDirection SortDirectionCore
        {
            get { return sortDirectionValue; }
        }

        protected override bool SupportsSortingCore
        {
            get { return true; }
        }

        public void RemoveSort()
        {
            RemoveSortCore();
        }

    }
}
