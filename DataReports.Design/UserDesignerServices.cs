/*
 * Supplies the design surface with a host wrapper and with the services behind component naming,
 * undo and the toolbox, each as a class nested in UserDesigner. Host passes every property, event
 * and method on to the IDesignerHost it wraps. The serialization service gives the undo engine
 * stores that keep sited components by reference with their site names, and member values as
 * copies, and hands everything else to an inner ComponentSerializationService. The undo engine
 * keeps its own undo and redo lists and replays a unit inside a host transaction, ignoring the
 * units that replay produces. The toolbox service reads and changes the owner's tool ListView,
 * whose item tags are the ToolboxItems.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Windows.Forms;

namespace DataReports.Design
{
    public partial class UserDesigner
    {
        /// <summary>
        /// The designer host of the UserDesigner's surface, handed to the layout reader so the
        /// sections and controls it makes are created, named and sited through the host.
        /// </summary>
        public class Host : IDesignerHost
        {
            /// <summary>
            /// The wrapped host, set once by the constructor; every member of this class reads or
            /// calls it and keeps no state of its own.
            /// </summary>
            private IDesignerHost _Inner_pm;

            internal Host(IDesignerHost inner_pm)
            {
                _Inner_pm = inner_pm;
            }

            /// <summary>
            /// Nothing is cached, so each read reflects the inner host at that moment, for example
            /// Loading during a load.
            /// </summary>
            public bool Loading { get { return _Inner_pm.Loading; } }
            public bool InTransaction { get { return _Inner_pm.InTransaction; } }
            public IContainer Container { get { return _Inner_pm.Container; } }
            public IComponent RootComponent { get { return _Inner_pm.RootComponent; } }
            public string RootComponentClassName { get { return _Inner_pm.RootComponentClassName; } }
            public string TransactionDescription { get { return _Inner_pm.TransactionDescription; } }

            /// <summary>
            /// Handlers are attached to the inner host itself, so they receive whatever sender and
            /// arguments the inner host raises them with.
            /// </summary>
            public event EventHandler Activated { add { _Inner_pm.Activated += value; } remove { _Inner_pm.Activated -= value; } }
            public event EventHandler Deactivated { add { _Inner_pm.Deactivated += value; } remove { _Inner_pm.Deactivated -= value; } }
            public event EventHandler LoadComplete { add { _Inner_pm.LoadComplete += value; } remove { _Inner_pm.LoadComplete -= value; } }
            public event DesignerTransactionCloseEventHandler TransactionClosed { add { _Inner_pm.TransactionClosed += value; } remove { _Inner_pm.TransactionClosed -= value; } }
            public event DesignerTransactionCloseEventHandler TransactionClosing { add { _Inner_pm.TransactionClosing += value; } remove { _Inner_pm.TransactionClosing -= value; } }
            public event EventHandler TransactionOpened { add { _Inner_pm.TransactionOpened += value; } remove { _Inner_pm.TransactionOpened -= value; } }
            public event EventHandler TransactionOpening { add { _Inner_pm.TransactionOpening += value; } remove { _Inner_pm.TransactionOpening -= value; } }

            public void Activate() { _Inner_pm.Activate(); }
            /// <summary>
            /// Creation, destruction and designer lookup all happen in the inner host, so a new
            /// component is sited and named in the inner host's container.
            /// </summary>
            public IComponent CreateComponent(Type componentClass) { return _Inner_pm.CreateComponent(componentClass); }
            public IComponent CreateComponent(Type componentClass, string name) { return _Inner_pm.CreateComponent(componentClass, name); }
            public DesignerTransaction CreateTransaction() { return _Inner_pm.CreateTransaction(); }
            public DesignerTransaction CreateTransaction(string description) { return _Inner_pm.CreateTransaction(description); }
            public void DestroyComponent(IComponent component) { _Inner_pm.DestroyComponent(component); }
            public IDesigner GetDesigner(IComponent component) { return _Inner_pm.GetDesigner(component); }
            public Type GetType(string typeName) { return _Inner_pm.GetType(typeName); }

            /// <summary>
            /// Services are registered in and looked up from the inner host's container, so a
            /// service added here is also visible to code holding the inner host.
            /// </summary>
            public void AddService(Type serviceType, object serviceInstance) { _Inner_pm.AddService(serviceType, serviceInstance); }
            public void AddService(Type serviceType, object serviceInstance, bool promote) { _Inner_pm.AddService(serviceType, serviceInstance, promote); }
            public void AddService(Type serviceType, ServiceCreatorCallback callback) { _Inner_pm.AddService(serviceType, callback); }
            public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote) { _Inner_pm.AddService(serviceType, callback, promote); }
            public void RemoveService(Type serviceType) { _Inner_pm.RemoveService(serviceType); }
            public void RemoveService(Type serviceType, bool promote) { _Inner_pm.RemoveService(serviceType, promote); }
            public object GetService(Type serviceType) { return _Inner_pm.GetService(serviceType); }
        }

        /// <summary>
        /// Names new components after their type: GroupHeader1, GroupFooter1, obtaDexLabel1 …
        /// </summary>
        private class NameCreationService_pm : INameCreationService
        {
            /// <summary>
            /// Tries the suffixes 1, 2, 3 and so on and returns the first name the container lacks.
            /// With GroupHeader1 and GroupHeader2 present it returns GroupHeader3. A null container
            /// always gets suffix 1. The loop has no upper bound and ends once a free name turns
            /// up.
            /// </summary>
            public string CreateName(IContainer container, Type dataType)
            {
                for (int i = 1; ; i++)
                {
                    string name = dataType.Name + i;
                    if (container == null || container.Components[name] == null)
                        return name;
                }
            }

            /// <summary>
            /// The first character must be a letter, and every later one a letter, digit or
            /// underscore. Label_2 passes, while 2Label, Label 2, an empty string and null fail.
            /// char.IsLetter also accepts non-Latin letters.
            /// </summary>
            public bool IsValidName(string name)
            {
                if (string.IsNullOrEmpty(name) || !char.IsLetter(name[0]))
                    return false;
                foreach (char ch in name)
                    if (!char.IsLetterOrDigit(ch) && ch != '_')
                        return false;
                return true;
            }

            /// <summary>
            /// Throws ArgumentException with the rejected name in its message, and returns normally
            /// otherwise.
            /// </summary>
            public void ValidateName(string name)
            {
                if (!IsValidName(name))
                    throw new ArgumentException("Invalid name: " + name);
            }
        }

        /// <summary>
        /// Serialization for the undo engine. Mono's CodeDom service does not bring a destroyed
        /// section or control back, so a whole component is kept as the object itself and put
        /// back into the container under its old name (with its controls, parent and values).
        /// A single member is kept as its value (a copy of a Border or PageSettings, on which the
        /// CodeDom service recurses without end) and set back through its descriptor.
        /// </summary>
        private class SerializationService_pm : ComponentSerializationService
        {
            /// <summary>
            /// Receives every value that is not a sited component and owns the inner store inside
            /// each Store_pm.
            /// </summary>
            private ComponentSerializationService _Inner_pm;

            internal SerializationService_pm(ComponentSerializationService inner_pm)
            {
                _Inner_pm = inner_pm;
            }

            /// <summary>
            /// Pairs an inner store with two lists. Components holds each component with the site
            /// name it had when it was serialized, and Members holds owner, descriptor and copied
            /// value. Errors, Close and Save reach only the inner store, so the two lists are not
            /// written by Save and stay empty in a store made by LoadStore.
            /// </summary>
            private class Store_pm : SerializationStore
            {
                internal SerializationStore Inner;
                internal List<KeyValuePair<IComponent, string>> Components = new List<KeyValuePair<IComponent, string>>();
                internal List<Tuple<object, PropertyDescriptor, object>> Members = new List<Tuple<object, PropertyDescriptor, object>>();
                public override ICollection Errors { get { return Inner.Errors; } }
                public override void Close() { Inner.Close(); }
                public override void Save(System.IO.Stream stream) { Inner.Save(stream); }
            }

            /// <summary>
            /// A store that did not come from CreateStore or LoadStore of this service fails the
            /// cast with InvalidCastException.
            /// </summary>
            private static Store_pm Store_pm_(SerializationStore store)
            {
                return (Store_pm)store;
            }

            public override SerializationStore CreateStore()
            {
                Store_pm s = new Store_pm();
                s.Inner = _Inner_pm.CreateStore();
                return s;
            }

            /// <summary>
            /// Only the inner store is read from the stream; the component and member lists start
            /// empty.
            /// </summary>
            public override SerializationStore LoadStore(System.IO.Stream stream)
            {
                Store_pm s = new Store_pm();
                s.Inner = _Inner_pm.LoadStore(stream);
                return s;
            }

            /// <summary>
            /// The site name is captured now because it is needed to put the component back once it
            /// has been destroyed and has lost its site. Unsited components and any other value go
            /// to the inner service.
            /// </summary>
            public override void Serialize(SerializationStore store, object value)
            {
                IComponent c = value as IComponent;
                if (c != null && c.Site != null)
                    Store_pm_(store).Components.Add(new KeyValuePair<IComponent, string>(c, c.Site.Name));
                else
                    _Inner_pm.Serialize(Store_pm_(store).Inner, value);
            }

            /// <summary>
            /// Absolute and ordinary serialization are treated alike here.
            /// </summary>
            public override void SerializeAbsolute(SerializationStore store, object value) { Serialize(store, value); }
            /// <summary>
            /// The member is cast to PropertyDescriptor, so any other MemberDescriptor throws. The
            /// value is copied at this point, so later edits to the live Border or PageSettings do
            /// not change what the store holds.
            /// </summary>
            public override void SerializeMember(SerializationStore store, object owningObject, MemberDescriptor member)
            {
                PropertyDescriptor pd = (PropertyDescriptor)member;
                Store_pm_(store).Members.Add(Tuple.Create(owningObject, pd, Copy_pm(pd.GetValue(owningObject))));
            }

            public override void SerializeMemberAbsolute(SerializationStore store, object owningObject, MemberDescriptor member) { SerializeMember(store, owningObject, member); }

            /// <summary>
            /// A PageSettings gets a new instance with paper kind, width, height, orientation and
            /// fresh margins. A Border goes through CopyBorder. Any other value, null included, is
            /// returned as the same reference.
            /// </summary>
            private static object Copy_pm(object value)
            {
                PageSettings p = value as PageSettings;
                if (p == null)
                    return value is Border ? frmFormatBorder.CopyBorder((Border)value) : value;
                PageSettings n = new PageSettings();
                n.PaperKind = p.PaperKind;
                n.PaperWidth = p.PaperWidth;
                n.PaperHeight = p.PaperHeight;
                n.Orientation = p.Orientation;
                n.Margins = new Margins(p.Margins.Left, p.Margins.Top, p.Margins.Right, p.Margins.Bottom);
                return n;
            }

            /// <summary>
            /// Each value is copied again on the way out, so the object never holds the store's own
            /// instance and the same store can be applied repeatedly, first on undo and then on
            /// redo.
            /// </summary>
            private static void SetMembers_pm(Store_pm store)
            {
                foreach (Tuple<object, PropertyDescriptor, object> m in store.Members)
                    m.Item2.SetValue(m.Item1, Copy_pm(m.Item3));
            }

            /// <summary>
            /// With no container, stored components are returned but none is re-added.
            /// </summary>
            public override ICollection Deserialize(SerializationStore store) { return Deserialize(store, null); }

            /// <summary>
            /// Only components whose Site is now null are added back under their stored names;
            /// sited ones are left as they are. Every stored component is in the result either way.
            /// Members are set after the components are back, and the inner service's results are
            /// appended last.
            /// </summary>
            public override ICollection Deserialize(SerializationStore store, IContainer container)
            {
                ArrayList list = new ArrayList();
                foreach (KeyValuePair<IComponent, string> item in Store_pm_(store).Components)
                {
                    if (container != null && item.Key.Site == null)
                        container.Add(item.Key, item.Value);
                    list.Add(item.Key);
                }
                SetMembers_pm(Store_pm_(store));
                list.AddRange(_Inner_pm.Deserialize(Store_pm_(store).Inner, container));
                return list;
            }

            /// <summary>
            /// Same as Deserialize but returns nothing. The container is used directly, so it must
            /// not be null if any stored component is unsited.
            /// </summary>
            public override void DeserializeTo(SerializationStore store, IContainer container, bool validateRecycledTypes, bool applyDefaults)
            {
                foreach (KeyValuePair<IComponent, string> item in Store_pm_(store).Components)
                    if (item.Key.Site == null)
                        container.Add(item.Key, item.Value);
                SetMembers_pm(Store_pm_(store));
                _Inner_pm.DeserializeTo(Store_pm_(store).Inner, container, validateRecycledTypes, applyDefaults);
            }
        }

        /// <summary>
        /// Keeps the undo and redo stacks. A unit is replayed inside one host transaction, so the
        /// panel sees, for example, both sections of a pair go in one transaction and replays the
        /// pair; the unit that transaction makes is not recorded.
        /// </summary>
        private class UndoEngine_pm : UndoEngine
        {
            /// <summary>
            /// Both lists are stacks with the newest unit last.
            /// </summary>
            private List<UndoUnit> _Undo_pm = new List<UndoUnit>();
            private List<UndoUnit> _Redo_pm = new List<UndoUnit>();
            /// <summary>
            /// True only while Replay_pm runs a unit. The finally block resets it even if the unit
            /// throws.
            /// </summary>
            private bool _IsBusy_pm;

            internal UndoEngine_pm(IServiceProvider provider) : base(provider)
            {
            }

            /// <summary>
            /// Drops any unit made during a replay. Otherwise the replay transaction would push a
            /// unit onto the undo list and clear the redo list. Any other new unit clears redo.
            /// </summary>
            protected override void AddUndoUnit(UndoUnit unit)
            {
                if (_IsBusy_pm)
                    return;
                _Undo_pm.Add(unit);
                _Redo_pm.Clear();
            }

            internal void DoUndo()
            {
                Replay_pm(_Undo_pm, _Redo_pm);
            }

            /// <summary>
            /// Redo calls Undo on the same unit again; an UndoUnit alternates between undoing and
            /// redoing its changes on each call.
            /// </summary>
            internal void DoRedo()
            {
                Replay_pm(_Redo_pm, _Undo_pm);
            }

            /// <summary>
            /// An empty list does nothing. The unit is removed before it runs and added to the
            /// other list only afterward, so if Undo throws it ends up in neither list.
            /// </summary>
            private void Replay_pm(List<UndoUnit> from_pm, List<UndoUnit> to_pm)
            {
                if (from_pm.Count == 0)
                    return;
                UndoUnit unit = from_pm[from_pm.Count - 1];
                from_pm.RemoveAt(from_pm.Count - 1);
                // Needs an IDesignerHost service from the engine's provider. Redo also runs under
                // a transaction named Undo.
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                _IsBusy_pm = true;
                try
                {
                    // If Undo throws, Commit is skipped and disposing the uncommitted transaction
                    // cancels it.
                    using (DesignerTransaction t = host.CreateTransaction("Undo"))
                    {
                        unit.Undo();
                        t.Commit();
                    }
                }
                finally { _IsBusy_pm = false; }
                to_pm.Add(unit);
            }

            /// <summary>
            /// Discards all history without undoing anything.
            /// </summary>
            internal void Clear()
            {
                _Undo_pm.Clear();
                _Redo_pm.Clear();
            }
        }

        /// <summary>
        /// The toolbox is the list beside the surface: its selected item is the tool the panel
        /// draws with, "Pointer" selects nothing.
        /// </summary>
        private class ToolboxService_pm : IToolboxService
        {
            /// <summary>
            /// The owner's list and surface are read on every call and never cached.
            /// </summary>
            private UserDesigner _Owner_pm;

            internal ToolboxService_pm(UserDesigner owner_pm)
            {
                _Owner_pm = owner_pm;
            }

            private ListView List_pm
            {
                get { return _Owner_pm._ToolList_pm; }
            }

            /// <summary>
            /// A single fixed category; the SelectedCategory setter ignores what it is given.
            /// </summary>
            public CategoryNameCollection CategoryNames
            {
                get { return new CategoryNameCollection(new string[] { "DataReports" }); }
            }

            public string SelectedCategory
            {
                get { return "DataReports"; }
                set { }
            }

            /// <summary>
            /// Only the first selected item counts. An item whose Tag is not a ToolboxItem, such as
            /// the pointer, gives null.
            /// </summary>
            public ToolboxItem GetSelectedToolboxItem()
            {
                return List_pm.SelectedItems.Count > 0 ? List_pm.SelectedItems[0].Tag as ToolboxItem : null;
            }

            public ToolboxItem GetSelectedToolboxItem(IDesignerHost host) { return GetSelectedToolboxItem(); }

            /// <summary>
            /// Null selects every item whose Tag is null (the pointer) and deselects the rest.
            /// Otherwise it selects items whose Tag is that same reference, so an item not in the
            /// list leaves nothing selected.
            /// </summary>
            public void SetSelectedToolboxItem(ToolboxItem toolboxItem)
            {
                foreach (ListViewItem li in List_pm.Items)
                    li.Selected = toolboxItem == null ? li.Tag == null : li.Tag == toolboxItem;
            }

            /// <summary>
            /// After a control is drawn the toolbox goes back to the pointer.
            /// </summary>
            public void SelectedToolboxItemUsed()
            {
                SetSelectedToolboxItem(null);
            }

            /// <summary>
            /// Returns false with the pointer, leaving the cursor to the surface. With a tool it
            /// shows a crosshair over the surface view if one exists and returns true even when
            /// there is none.
            /// </summary>
            public bool SetCursor()
            {
                if (GetSelectedToolboxItem() == null)
                    return false;
                Control view = _Owner_pm._Surface_pm != null ? (Control)_Owner_pm._Surface_pm.View : null;
                if (view != null)
                    view.Cursor = Cursors.Cross;
                return true;
            }

            /// <summary>
            /// Wraps the item in a DataObject under its type's full name. DeserializeToolboxItem
            /// reads that format back and also accepts a bare ToolboxItem.
            /// </summary>
            public object SerializeToolboxItem(ToolboxItem toolboxItem)
            {
                return new DataObject(typeof(ToolboxItem).FullName, toolboxItem);
            }

            public ToolboxItem DeserializeToolboxItem(object serializedObject)
            {
                IDataObject data = serializedObject as IDataObject;
                if (data != null && data.GetDataPresent(typeof(ToolboxItem).FullName))
                    return data.GetData(typeof(ToolboxItem).FullName) as ToolboxItem;
                return serializedObject as ToolboxItem;
            }

            public ToolboxItem DeserializeToolboxItem(object serializedObject, IDesignerHost host) { return DeserializeToolboxItem(serializedObject); }

            /// <summary>
            /// All four checks come down to whether deserializing yields an item; the host and
            /// filter attributes play no part.
            /// </summary>
            public bool IsToolboxItem(object serializableObject) { return DeserializeToolboxItem(serializableObject) != null; }
            public bool IsToolboxItem(object serializableObject, IDesignerHost host) { return IsToolboxItem(serializableObject); }
            public bool IsSupported(object serializedObject, IDesignerHost host) { return IsToolboxItem(serializedObject); }
            public bool IsSupported(object serializedObject, ICollection filterAttributes) { return IsToolboxItem(serializedObject); }

            /// <summary>
            /// Returns items in list order and skips the pointer and any other entry without a
            /// ToolboxItem tag.
            /// </summary>
            public ToolboxItemCollection GetToolboxItems()
            {
                List<ToolboxItem> items = new List<ToolboxItem>();
                foreach (ListViewItem li in List_pm.Items)
                    if (li.Tag is ToolboxItem)
                        items.Add((ToolboxItem)li.Tag);
                return new ToolboxItemCollection(items.ToArray());
            }

            public ToolboxItemCollection GetToolboxItems(string category) { return GetToolboxItems(); }
            public ToolboxItemCollection GetToolboxItems(IDesignerHost host) { return GetToolboxItems(); }
            public ToolboxItemCollection GetToolboxItems(string category, IDesignerHost host) { return GetToolboxItems(); }

            public void AddToolboxItem(ToolboxItem toolboxItem) { AddToolboxItem(toolboxItem, "DataReports"); }

            /// <summary>
            /// Appends the item under its display name with no duplicate check; the category is
            /// ignored.
            /// </summary>
            public void AddToolboxItem(ToolboxItem toolboxItem, string category)
            {
                ListViewItem li = new ListViewItem(toolboxItem.DisplayName);
                li.Tag = toolboxItem;
                List_pm.Items.Add(li);
            }

            public void AddLinkedToolboxItem(ToolboxItem toolboxItem, IDesignerHost host) { AddToolboxItem(toolboxItem); }
            public void AddLinkedToolboxItem(ToolboxItem toolboxItem, string category, IDesignerHost host) { AddToolboxItem(toolboxItem); }

            /// <summary>
            /// Removes only the first item tagged with that exact reference; nothing happens if
            /// none matches.
            /// </summary>
            public void RemoveToolboxItem(ToolboxItem toolboxItem)
            {
                foreach (ListViewItem li in List_pm.Items)
                {
                    if (li.Tag == toolboxItem)
                    {
                        List_pm.Items.Remove(li);
                        return;
                    }
                }
            }

            public void RemoveToolboxItem(ToolboxItem toolboxItem, string category) { RemoveToolboxItem(toolboxItem); }
            /// <summary>
            /// Creators are ignored, so only the formats DeserializeToolboxItem handles are
            /// recognised.
            /// </summary>
            public void AddCreator(ToolboxItemCreatorCallback creator, string format) { }
            public void AddCreator(ToolboxItemCreatorCallback creator, string format, IDesignerHost host) { }
            public void RemoveCreator(string format) { }
            public void RemoveCreator(string format, IDesignerHost host) { }
            public void Refresh() { List_pm.Refresh(); }
        }
    }
}
