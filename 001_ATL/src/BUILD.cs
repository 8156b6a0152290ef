/*
 * Bridges fixed-size raw memory blocks and .NET objects: small structs expose CopyConstruct and
 * Destruct hooks that pass their pointers to Module1 routines, and thin classes hold raw pointers
 * for managed callers. DataTableEventHandler and XmlDocumentEventHandler each keep a pointer to a
 * block whose 32-bit word at offset 4 is turned into a GCHandle to reach a live DataTable or
 * XmlDocument. Each handler registers itself per object in a static dictionary and attaches or
 * detaches its event delegates as one group. Listening starts only after Start, and nested
 * PushQuiet/PopQuiet calls keep events detached until the outermost PopQuiet. UEvaluate releases
 * its evaluator pointer at most once, and ModuleUninitializer gathers handlers that run when the
 * AppDomain unloads or the process exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Data;
using System.Xml;

namespace ATL {
    /// <summary>
    /// A 4-byte block whose CopyConstruct and Destruct hooks take raw pointers to it and pass them
    /// to Module1.oq and Module1.ol; callers must supply valid addresses, since no null check is
    /// made here.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    [NativeCppClass]
    unsafe struct NativeReference {
        [SpecialName]
        public static void CopyConstruct(NativeReference* pThis, NativeReference* pOther) {
            Module1.oq(pThis, pOther);
        }
        [SpecialName]
        public static void Destruct(NativeReference* pThis) {
            Module1.ol(pThis);
        }
    }
}

/// <summary>
/// A 4-byte block whose hooks cast both pointers to MObject* before calling Module1.jv or
/// Module1.jw, so its copy and destroy steps go through the same routines as MObject and the other
/// 4-byte M* blocks below.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
unsafe struct MXmlNode {
    [SpecialName]
    public static void CopyConstruct(MXmlNode* pThis,
       MXmlNode* pOther) {
        Module1.jv((MObject*)pThis, (MObject*)pOther);
    }

    [SpecialName]
    public static void Destruct(MXmlNode* pThis) {
        Module1.jw((MObject*)pThis);
    }

};

/// <summary>
/// Follows the same pattern as MXmlNode: it has the same 4-byte size and the same MObject* casts
/// into Module1.jv and Module1.jw.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
unsafe struct MXmlAttribute
{
    [SpecialName]
    public static void CopyConstruct(MXmlAttribute* pThis,
       MXmlAttribute* pOther) {
        Module1.jv((MObject*)pThis, (MObject*)pOther);
    }

    [SpecialName]
    public static void Destruct(MXmlAttribute* pThis) {
        Module1.jw((MObject*)pThis);
    }

};

/// <summary>
/// Follows the same pattern as MXmlNode, with the same size and the same calls through MObject*.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
unsafe struct MXmlElement {
    [SpecialName]
    public static void CopyConstruct(MXmlElement* pThis, MXmlElement* pOther){
        Module1.jv((MObject*)pThis, (MObject*)pOther);
    }

    [SpecialName]
    public static void Destruct(MXmlElement* pThis){
        Module1.jw((MObject*)pThis);
    }
};

/// <summary>
/// Follows the same pattern as MXmlNode, with the same size and the same calls through MObject*.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 4)]
[NativeCppClass]
unsafe struct MDataRow {
    [SpecialName]
    public static void CopyConstruct(MDataRow* pThis,
       MDataRow* pOther) {
        Module1.jv((MObject*)pThis, (MObject*)pOther);
    }
    [SpecialName]
    public static void Destruct(MDataRow* pThis) {
        Module1.jw((MObject*)pThis);
    }
};

/// <summary>
/// A 12-byte block with only a Destruct hook, which passes the pointer unchanged to Module1.jg. The
/// event handler below reads a 32-bit handle value at byte offset 4 of this block.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 12)]
[NativeCppClass]
unsafe struct MDataTable {
    [SpecialName]
    public static void Destruct(MDataTable* pThis) {
        Module1.jg(pThis);
    }
};

/// <summary>
/// Holds a raw CObject pointer without owning it: nothing here frees the pointer, and getCppObject
/// returns it as is.
/// </summary>
public class UObject {
    private unsafe CObject* obj;
    public unsafe UObject(CObject* obj) {
        this.obj = obj;
    }
    /// <summary>
    /// A default-constructed instance holds null, so isNull returns true until some other code
    /// supplies a pointer.
    /// </summary>
    public unsafe UObject() {
        obj = null;
    }
    /// <summary>
    /// The result is marshalled as a one-byte boolean for native callers.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool isNull() {
        return obj == null;
    }
    public unsafe CObject* getCppObject() {
        return obj;
    }
}

partial class DataTableEventHandler {

    /// <summary>
    /// Maps each DataTable to the first handler built for it; constructors for later handlers on
    /// the same table leave the existing entry in place.
    /// </summary>
    static Dictionary<DataTable, DataTableEventHandler> oDictionary = new Dictionary<DataTable, DataTableEventHandler>();
    unsafe MDataTable* mDataTable;
    /// <summary>
    /// bIsListening records whether the delegates are currently attached, iQuietCount is the
    /// nesting depth of PushQuiet, and bStarted gates all attaching until Start has run.
    /// </summary>
    bool bIsListening;
    int iQuietCount;
    bool bStarted;
    /// <summary>
    /// The delegates are built once in the constructor and kept, so the same instances are added
    /// and removed on every Enable call.
    /// </summary>
    DataColumnChangeEventHandler hColumnChanged;
    DataColumnChangeEventHandler hColumnChanging;
    DataRowChangeEventHandler hRowChanged;
    DataRowChangeEventHandler hRowChanging;
    DataRowChangeEventHandler hRowDeleted;
    DataRowChangeEventHandler hRowDeleting;
    DataTableClearEventHandler hTableCleared;
    DataTableClearEventHandler hTableClearing;
    DataTableNewRowEventHandler hTableNewRow;
    /// <summary>
    /// Points to a 28-byte listener collection created in the constructor.
    /// </summary>
    public unsafe DataTableListenerCollection* pListeners;

    /// <summary>
    /// Returns null for a table that no handler has registered, including one whose MDataTable
    /// failed the check in the constructor.
    /// </summary>
    public static DataTableEventHandler getHandler(DataTable doc) {
        if (oDictionary.ContainsKey(doc)) {
            return oDictionary[doc];
        }
        return null;
    }

    /// <summary>
    /// Stores the block pointer without attaching any events; attaching happens only through Start
    /// or PopQuiet.
    /// </summary>
    public unsafe DataTableEventHandler(MDataTable* dom) {
        mDataTable = dom;
        bIsListening = false;
        hColumnChanged = ColumnChanged;
        hColumnChanging = ColumnChanging;
        hRowChanged = RowChanged;
        hRowChanging = RowChanging;
        hRowDeleted = RowDeleted;
        hRowDeleting = RowDeleting;
        hTableCleared = TableCleared;
        hTableClearing = TableClearing;
        hTableNewRow = TableNewRow;

        // The 28-byte allocation is handed to Module1.delete if Module1.jh throws, so a failed
        // construction does not leave the block behind. A null allocation skips Module1.jh and
        // leaves pListeners null.
        DataTableListenerCollection* pMemory = (DataTableListenerCollection*)Module1.@new(28u);
        bool bConstructed = false;
        DataTableListenerCollection* pCollection;
        try {
            pCollection = pMemory != null ? Module1.jh(pMemory) : null;
            bConstructed = true;
        } finally {
            if (!bConstructed) {
                Module1.delete((void*)pMemory, 28u);
            }
        }
        pListeners = pCollection;

        DataTable oTable;
        // Only when the block is non-null and Module1.jx returns false for its word at offset 4 is
        // that word read as a GCHandle value and the table resolved from it.
        if (mDataTable != null && !Module1.jx((MObject*)((byte*)mDataTable + 4))) {
            IntPtr pV = new IntPtr(*(int*)((byte*)mDataTable + 4));
            GCHandle pHandle = GCHandle.FromIntPtr(pV);
            oTable = (DataTable)pHandle.Target;
            // Registration is first-come: if a second handler is built over the same table,
            // getHandler still returns the first one.
            if (!oDictionary.ContainsKey(oTable)) {
                oDictionary[oTable] = this;
            }
        }
    }

    /// <summary>
    /// Calls nest: the first push detaches the events, and deeper pushes only raise the count. For
    /// example, push, push gives a count of 2 with events off; the first pop leaves 1 and changes
    /// nothing, and the second pop reaches 0 and reattaches.
    /// </summary>
    public void PushQuiet() {
        if (iQuietCount == 0) { Enable(false); }
        ++iQuietCount;
    }
    /// <summary>
    /// Reattaches only when the decrement lands exactly on 0.
    /// </summary>
    public void PopQuiet() {
        if (--iQuietCount == 0) {Enable(true);}
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsEnabled() {
        return bIsListening;
    }
    /// <summary>
    /// If quiet calls are still outstanding, Start only marks the handler as started; the events
    /// are attached later, by the PopQuiet that brings the count back to 0.
    /// </summary>
    public void Start() {
        bStarted = true;
        if (iQuietCount == 0) { Enable(true); }
    }

    /// <summary>
    /// Every change is guarded: with a null block, a true result from Module1.jx, or before Start,
    /// nothing is attached or detached and bIsListening stays as it was. Because of this guard, a
    /// PushQuiet before Start has no effect on the events.
    /// </summary>
    private unsafe void Enable([MarshalAs(UnmanagedType.U1)] bool b) {
        if (mDataTable != null && !Module1.jx((MObject*)((byte*)mDataTable + 4)) && bStarted == true) {
            // The bIsListening checks make repeated calls idempotent, so a delegate is never added
            // twice or removed when it is not attached.
            if (b == false) {
                if (bIsListening == true) {
                    // The handle is re-read from offset 4 before each event, so every subscription
                    // goes to whatever object that word names at the time of the call.
                    IntPtr pV = new IntPtr(*(int*)((byte*)mDataTable + 4));
                    GCHandle pHandle = GCHandle.FromIntPtr(pV);
                    ((DataTable)pHandle.Target).ColumnChanged -= hColumnChanged;
                    pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                    ((DataTable)pHandle.Target).ColumnChanging -= hColumnChanging;
                    pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                    ((DataTable)pHandle.Target).RowChanged -= hRowChanged;
                    pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                    ((DataTable)pHandle.Target).RowChanging -= hRowChanging;
                    pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                    ((DataTable)pHandle.Target).RowDeleted -= hRowDeleted;
                    pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                    ((DataTable)pHandle.Target).RowDeleting -= hRowDeleting;
                    pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                    ((DataTable)pHandle.Target).TableCleared -= hTableCleared;
                    pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                    ((DataTable)pHandle.Target).TableClearing -= hTableClearing;
                    pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                    ((DataTable)pHandle.Target).TableNewRow -= hTableNewRow;
                }
            } else {
                if (b == true) {
                    if (bIsListening == false) {
                        IntPtr pV = new IntPtr(*(int*)((byte*)mDataTable + 4));
                        GCHandle pHandle = GCHandle.FromIntPtr(pV);
                        ((DataTable)pHandle.Target).ColumnChanged += hColumnChanged;
                        pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                        ((DataTable)pHandle.Target).ColumnChanging += hColumnChanging;
                        pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                        ((DataTable)pHandle.Target).RowChanged += hRowChanged;
                        pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                        ((DataTable)pHandle.Target).RowChanging += hRowChanging;
                        pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                        ((DataTable)pHandle.Target).RowDeleted += hRowDeleted;
                        pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                        ((DataTable)pHandle.Target).RowDeleting += hRowDeleting;
                        pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                        ((DataTable)pHandle.Target).TableCleared += hTableCleared;
                        pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                        ((DataTable)pHandle.Target).TableClearing += hTableClearing;
                        pV = new IntPtr(*(int*)((byte*)mDataTable + 4)); pHandle = GCHandle.FromIntPtr(pV);
                        ((DataTable)pHandle.Target).TableNewRow += hTableNewRow;
                    }
                }
            }
            // Updated only inside the guard, so it reflects what was actually done to the table's
            // events.
            bIsListening = b;
        }
    }
}

partial class XmlDocumentEventHandler {
    /// <summary>
    /// Mirrors DataTableEventHandler for XmlDocument: one handler per document, keyed by the first
    /// one constructed.
    /// </summary>
    static Dictionary<XmlDocument, XmlDocumentEventHandler> oDictionary = new Dictionary<XmlDocument, XmlDocumentEventHandler>();
    unsafe MXmlDocument* mXmlDocument;
    bool bIsListening;
    int iQuietCount;
    bool bStarted;
    XmlNodeChangedEventHandler hNodeChanged;
    XmlNodeChangedEventHandler hNodeChanging;
    XmlNodeChangedEventHandler hNodeInserted;
    XmlNodeChangedEventHandler hNodeInserting;
    XmlNodeChangedEventHandler hNodeRemoved;
    XmlNodeChangedEventHandler hNodeRemoving;
    public unsafe NodeListenerCollection* pListeners;

    public static XmlDocumentEventHandler getHandler(XmlDocument doc) {
        if (oDictionary.ContainsKey(doc)) {
            return oDictionary[doc];
        }
        return null;
    }
    /// <summary>
    /// Builds the same structure as the DataTable version, with a 28-byte collection from
    /// Module1.km and six node delegates.
    /// </summary>
    public unsafe XmlDocumentEventHandler(MXmlDocument* dom) {
        mXmlDocument = dom;
        bIsListening = false;
        hNodeChanged = XmlNodeChanged;
        hNodeChanging = XmlNodeChanging;
        hNodeInserted = XmlNodeInserted;
        hNodeInserting = XmlNodeInserting;
        hNodeRemoved = XmlNodeRemoved;
        hNodeRemoving = XmlNodeRemoving;

        NodeListenerCollection* pMemory = (NodeListenerCollection*)Module1.@new(28u);
        bool bConstructed = false;
        NodeListenerCollection* pCollection;
        try {
            pCollection = pMemory != null ? Module1.km(pMemory) : null;
            bConstructed = true;
        } finally {
            if (!bConstructed) {
                Module1.delete((void*)pMemory, 28u);
            }
        }
        pListeners = pCollection;

        XmlDocument oDom;
        // The document is resolved from the GCHandle value at offset 4 only when Module1.jx
        // returns false for that word.
        if (mXmlDocument != null && !Module1.jx((MObject*)((byte*)mXmlDocument + 4))) {
            IntPtr pV = new IntPtr(*(int*)((byte*)mXmlDocument + 4));
            GCHandle pHandle = GCHandle.FromIntPtr(pV);
            oDom = (XmlDocument)pHandle.Target;
            if (!oDictionary.ContainsKey(oDom)) {
                oDictionary[oDom] = this;
            }
        }
    }
    /// <summary>
    /// Counts nested quiet sections the same way as the DataTable handler: events go off on the
    /// first push and come back on the pop that returns the count to 0.
    /// </summary>
    public void PushQuiet() {
        if (iQuietCount == 0) { Enable(false); }
        ++iQuietCount;
    }
    public void PopQuiet() {
        if (--iQuietCount == 0) {Enable(true);}
    }
    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsEnabled() {
        return bIsListening;
    }
    /// <summary>
    /// Marks the handler started and attaches at once only when no quiet section is open.
    /// </summary>
    public void Start() {
        bStarted = true;
        if (iQuietCount == 0) { Enable(true); }
    }

    /// <summary>
    /// Adds or removes all six node delegates together, under the same guard as the DataTable
    /// version: a non-null block, a false result from Module1.jx, and bStarted set.
    /// </summary>
    private unsafe void Enable([MarshalAs(UnmanagedType.U1)] bool b) {
        if (mXmlDocument != null && !Module1.jx((MObject*)((byte*)mXmlDocument + 4)) && bStarted == true) {
            if (b == false) {
                if (bIsListening == true) {
                    IntPtr pV = new IntPtr(*(int*)((byte*)mXmlDocument + 4));
                    GCHandle pHandle = GCHandle.FromIntPtr(pV);
                    ((XmlDocument)pHandle.Target).NodeChanged -= hNodeChanged;
                    pV = new IntPtr(*(int*)((byte*)mXmlDocument + 4)); pHandle = GCHandle.FromIntPtr(pV);
                    ((XmlDocument)pHandle.Target).NodeChanging -= hNodeChanging;
                    pV = new IntPtr(*(int*)((byte*)mXmlDocument + 4)); pHandle = GCHandle.FromIntPtr(pV);
                    ((XmlDocument)pHandle.Target).NodeInserted -= hNodeInserted;
                    pV = new IntPtr(*(int*)((byte*)mXmlDocument + 4)); pHandle = GCHandle.FromIntPtr(pV);
                    ((XmlDocument)pHandle.Target).NodeInserting -= hNodeInserting;
                    pV = new IntPtr(*(int*)((byte*)mXmlDocument + 4)); pHandle = GCHandle.FromIntPtr(pV);
                    ((XmlDocument)pHandle.Target).NodeRemoved -= hNodeRemoved;
                    pV = new IntPtr(*(int*)((byte*)mXmlDocument + 4)); pHandle = GCHandle.FromIntPtr(pV);
                    ((XmlDocument)pHandle.Target).NodeRemoving -= hNodeRemoving;
                }
            } else {
                if (b == true) {
                    if (bIsListening == false) {
                        IntPtr pV = new IntPtr(*(int*)((byte*)mXmlDocument + 4));
                        GCHandle pHandle = GCHandle.FromIntPtr(pV);
                        ((XmlDocument)pHandle.Target).NodeChanged += hNodeChanged;
                        pV = new IntPtr(*(int*)((byte*)mXmlDocument + 4)); pHandle = GCHandle.FromIntPtr(pV);
                        ((XmlDocument)pHandle.Target).NodeChanging += hNodeChanging;
                        pV = new IntPtr(*(int*)((byte*)mXmlDocument + 4)); pHandle = GCHandle.FromIntPtr(pV);
                        ((XmlDocument)pHandle.Target).NodeInserted += hNodeInserted;
                        pV = new IntPtr(*(int*)((byte*)mXmlDocument + 4)); pHandle = GCHandle.FromIntPtr(pV);
                        ((XmlDocument)pHandle.Target).NodeInserting += hNodeInserting;
                        pV = new IntPtr(*(int*)((byte*)mXmlDocument + 4)); pHandle = GCHandle.FromIntPtr(pV);
                        ((XmlDocument)pHandle.Target).NodeRemoved += hNodeRemoved;
                        pV = new IntPtr(*(int*)((byte*)mXmlDocument + 4)); pHandle = GCHandle.FromIntPtr(pV);
                        ((XmlDocument)pHandle.Target).NodeRemoving += hNodeRemoving;
                    }
                }
            }
            // Set only inside the guard, matching the attach state of the document.
            bIsListening = b;
        }
    }
}

/// <summary>
/// Owns a WEvaluate pointer and releases it through Module1.ow and an 8-byte Module1.delete.
/// </summary>
public class UEvaluate : IDisposable {
    private unsafe WEvaluate* pEv;
    private void Destruct() {
        ReleaseEvaluator();
    }
    /// <summary>
    /// Clearing pEv afterwards makes a second call a no-op, so Dispose, Destruct or both can run
    /// without touching the pointer twice.
    /// </summary>
    private unsafe void ReleaseEvaluator() {
        WEvaluate* clrReferenceHolder;
        if (pEv != null) {
            clrReferenceHolder = pEv;
            Module1.ow(clrReferenceHolder);
            Module1.delete((void*)clrReferenceHolder, 8u);
        }
        pEv = null;
    }
    /// <summary>
    /// Both disposing and finalizing paths release the evaluator the same way.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
    {
        if (bDisposing) {
            ReleaseEvaluator();
        } else {
            ReleaseEvaluator();
        }
    }
    /// <summary>
    /// After releasing the evaluator, it suppresses finalization so the object is not processed
    /// again by the finalizer.
    /// </summary>
    public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}

namespace CrtImplementationDetails {
    /// <summary>
    /// A singleton stack of EventHandler delegates; because a Stack enumerates last-in first-out,
    /// handlers run in reverse order of registration.
    /// </summary>
    internal class ModuleUninitializer : Stack {
        private static object @lock = new object();
        internal static ModuleUninitializer _ModuleUninitializer;

        /// <summary>
        /// Pushes under a shared lock, and prepares the delegate first with
        /// RuntimeHelpers.PrepareDelegate so it is ready before it is invoked at unload.
        /// </summary>
        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler) {
            bool stackLocked = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try {
                RuntimeHelpers.PrepareConstrainedRegions();
                // The ref-bool form of Monitor.Enter reports whether the lock was taken, so the
                // finally block exits the monitor only when it is actually held.
                Monitor.Enter(@lock, ref stackLocked);
                RuntimeHelpers.PrepareDelegate(handler);
                Push(handler);
            } finally {
                if (stackLocked) {
                    Monitor.Exit(@lock);
                }
            }
        }

        /// <summary>
        /// Creating the single instance here runs its constructor, which hooks unload and exit
        /// before any handler can be added.
        /// </summary>
        [SecurityCritical]
        static ModuleUninitializer() {
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer(){
            // A single delegate is subscribed to both DomainUnload and ProcessExit, so the stored
            // handlers run on whichever event is raised.
            EventHandler handler = SingletonDomainUnload;
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;

        }

        /// <summary>
        /// Invokes every stored handler in stack order while holding the lock, so AddHandler calls
        /// from other threads wait until the run finishes. An exception from one handler stops the
        /// loop, and the handlers after it are not called.
        /// </summary>
        [PrePrepareMethod]
        [SecurityCritical]
        private void SingletonDomainUnload (object source, EventArgs arguments) {
            bool stackLocked = false;
            RuntimeHelpers.PrepareConstrainedRegions();
            try {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref stackLocked);
                IEnumerator enumerator = base.GetEnumerator();
                try {
                    while (enumerator.MoveNext()) {
                        ((EventHandler) enumerator.Current).Invoke(source, arguments);
                    }
                } finally {
                    // The enumerator is disposed in the finally block when it implements
                    // IDisposable, even if a handler throws.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null) {
                        disposable.Dispose();
                    }
                }
            } finally {
                if (stackLocked) {
                    Monitor.Exit(@lock);
                }
            }
        }
    }
}
