/*
 * WPF bar whose Items collection is bound through the control itself, since the control sets
 * itself as its own DataContext. A Click handler reads the Item stored in the clicked Button's Tag
 * and raises ItemSelected with that item's name, id and tag. CurrentItem and PreviousItem read the
 * last and second-last entries.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DmsNetCommon.Forms
{
  /// <summary>
  /// Interaction logic for FolderNavBar.xaml
  /// </summary>
  public partial class FolderNavBar : UserControl
  {                           
    public FolderNavBar()
    {
      InitializeComponent();
      this.DataContext = this;
    }

    public event EventHandler<ItemSelectedEventArgs> ItemSelected;

    public class Item
    {
      public Item(string name, string id, object tag)
      {
        Name = name;
        Id = id;
        Tag = tag;
        // Points back to the item itself, so a binding path can hand the whole Item object to a
        // control.
        Myself = this;
      }

      public string Name { get; set; }
      /// <summary>
      /// Names of 25 characters or more are cut to 22 characters plus "...", which makes a
      /// 25-character label.
      /// </summary>
      public string DisplayName { get { return (Name.Length < 25)? Name : Name.Substring(0,22) + "..."; } } 
      public string Id { get; set; }
      public object Tag { get; set; }
      public object Myself { get; set; }

      public override string ToString()
      {
        return string.Format("{0}; {1}; {2}", Name, Id, Tag);
      }
    }

    public class ItemSelectedEventArgs: EventArgs
    {
      public string Name { get; set; }
      public string Id { get; set; }
      public object Tag { get; set; }
      
      public ItemSelectedEventArgs(string name, string id, object tag)
      {
        Name = name;
        Id = id;
        Tag = tag;
      }
    }

    public ObservableCollection<Item> Items { get; set; } = new ObservableCollection<Item>();

    public void AddItem(string name, string id, object tag) => Items.Add(new Item(name, id, tag));

    public void ClearItems() => Items.Clear();

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      // If the event source is not a Button, or its Tag is not an Item, all three values are null
      // but the event is still raised.
      string name = (((e?.Source as Button)?.Tag) as Item)?.Name;
      string id = (((e?.Source as Button)?.Tag) as Item)?.Id;
      object tag = (((e?.Source as Button)?.Tag) as Item)?.Tag;
      ItemSelected?.Invoke(e.Source, new ItemSelectedEventArgs(name, id, tag));
    }

    /// <summary>
    /// Last() throws when Items is empty.
    /// </summary>
    public Item CurrentItem => Items.Last();
    /// <summary>
    /// With a single item the previous item is that same item; an empty collection throws.
    /// </summary>
    public Item PreviousItem => (Items.Count < 2) ? Items.First() : Items[Items.Count - 2];
  }
}
