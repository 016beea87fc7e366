/*
 * Wraps native pointers for interop. Each SWIGTYPE class only holds an opaque pointer in a
 * HandleRef, and getCPtr turns a null wrapper into a zero handle for native calls. qr2_buffer_s
 * can also own its native struct and reads or writes the buffer and len fields through PeerPINVOKE
 * accessors. When a qr2_buffer_s is created with the public constructor it allocates and owns the
 * struct, and Dispose or the finalizer frees it once.
 */
using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_p_gsi_char
{
    /// <summary>
    /// Wrapping with this as the owner keeps the object reachable for the duration of any native
    /// call made with the handle.
    /// </summary>
    private HandleRef swigCPtr;

    /// <summary>
    /// The bool argument is ignored. No ownership is taken and there is no finalizer, so native
    /// memory is never freed through this wrapper.
    /// </summary>
    internal SWIGTYPE_p_p_gsi_char(IntPtr cPtr, bool futureUse)
    {
        swigCPtr = new HandleRef(this, cPtr);
    }

    /// <summary>
    /// Yields a wrapper around a zero pointer, for use by derived classes.
    /// </summary>
    protected SWIGTYPE_p_p_gsi_char()
    {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_p_gsi_char obj)
    {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}

/// <summary>
/// Same opaque, non-owning wrapper as above, here for a native function pointer whose signature is
/// spelled out in the class name.
/// </summary>
public class SWIGTYPE_p_f_p_void_p_q_const__gsi_char_p_q_const__gsi_char_enum_MessageType_p_void__void
{
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_f_p_void_p_q_const__gsi_char_p_q_const__gsi_char_enum_MessageType_p_void__void(IntPtr cPtr, bool futureUse)
    {
        swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_f_p_void_p_q_const__gsi_char_p_q_const__gsi_char_enum_MessageType_p_void__void()
    {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_p_q_const__gsi_char_p_q_const__gsi_char_enum_MessageType_p_void__void obj)
    {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}

public class SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_q_const__gsi_char_p_q_const__gsi_char_p_void__void
{
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_q_const__gsi_char_p_q_const__gsi_char_p_void__void(IntPtr cPtr, bool futureUse)
    {
        swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_q_const__gsi_char_p_q_const__gsi_char_p_void__void()
    {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_enum_RoomType_p_q_const__gsi_char_p_q_const__gsi_char_p_q_const__gsi_char_p_void__void obj)
    {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}

public class SWIGTYPE_p_f_p_void_enum_PEERBool_p_q_const__gsi_char_p_struct__SBServer_enum_PEERBool_int_int_p_void__void
{
    private HandleRef swigCPtr;

    internal SWIGTYPE_p_f_p_void_enum_PEERBool_p_q_const__gsi_char_p_struct__SBServer_enum_PEERBool_int_int_p_void__void(IntPtr cPtr, bool futureUse)
    {
        swigCPtr = new HandleRef(this, cPtr);
    }

    protected SWIGTYPE_p_f_p_void_enum_PEERBool_p_q_const__gsi_char_p_struct__SBServer_enum_PEERBool_int_int_p_void__void()
    {
        swigCPtr = new HandleRef(null, IntPtr.Zero);
    }

    internal static HandleRef getCPtr(SWIGTYPE_p_f_p_void_enum_PEERBool_p_q_const__gsi_char_p_struct__SBServer_enum_PEERBool_int_int_p_void__void obj)
    {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }
}

public class qr2_buffer_s : IDisposable
{
    private HandleRef swigCPtr;
    /// <summary>
    /// True only when this wrapper must free the native struct; it is cleared before the delete
    /// call, so a second Dispose cannot delete the struct again.
    /// </summary>
    protected bool swigCMemOwn;

    internal qr2_buffer_s(IntPtr cPtr, bool cMemoryOwn)
    {
        swigCMemOwn = cMemoryOwn;
        swigCPtr = new HandleRef(this, cPtr);
    }

    internal static HandleRef getCPtr(qr2_buffer_s obj)
    {
        return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
    }

    ~qr2_buffer_s()
    {
        Dispose();
    }

    /// <summary>
    /// The lock serialises concurrent Dispose calls. Once the handle is zeroed, later calls only
    /// suppress finalization, and a non-owning wrapper just drops its pointer without deleting
    /// anything.
    /// </summary>
    public virtual void Dispose()
    {
        lock (this)
        {
            if (swigCPtr.Handle != IntPtr.Zero)
            {
                if (swigCMemOwn)
                {
                    swigCMemOwn = false;
                    PeerPINVOKE.delete_qr2_buffer_s(swigCPtr);
                }
                swigCPtr = new HandleRef(null, IntPtr.Zero);
            }
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Every get and set crosses into native code; nothing is cached on the managed side.
    /// </summary>
    public string buffer
    {
        get
        {
            string ret = PeerPINVOKE.qr2_buffer_s_buffer_get(swigCPtr);
            return ret;
        }
        set
        {
            PeerPINVOKE.qr2_buffer_s_buffer_set(swigCPtr, value);
        }
    }

    public int len
    {
        get
        {
            int ret = PeerPINVOKE.qr2_buffer_s_len_get(swigCPtr);
            return ret;
        }
        set
        {
            PeerPINVOKE.qr2_buffer_s_len_set(swigCPtr, value);
        }
    }

    /// <summary>
    /// Allocates the native struct and takes ownership, so Dispose or the finalizer deletes it.
    /// </summary>
    public qr2_buffer_s() : this(PeerPINVOKE.new_qr2_buffer_s(), true)
    {
    }
}
