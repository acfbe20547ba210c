using System;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices.Core;

/// <summary>
/// Visual parameters of an entity as the native half keeps them: unmanaged, zero-terminated
/// UTF-16 texts (allocated with Marshal.AllocHGlobal) and the colour index and line weight.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public unsafe struct xx_VisParam
{
    public char* layer;
    public char* linetype;
    public ushort color;
    public ushort lineWeight;
}

/// <summary>
/// The native half of melrorio_acad: the calls that VisParam, xx_Undo and xx_AdsVar make. Undo
/// marks and groups and system variables go through the active drawing of the host.
/// </summary>
public static unsafe class Module1
{
    private static readonly char* s_empty = (char*)Marshal.AllocHGlobal(sizeof(char)).ToPointer();

    static Module1()
    {
        *s_empty = '\0';
    }

    /// <summary>Frees the texts the parameters own; the block itself is freed by delete.</summary>
    public static void xx_param_destroy(xx_VisParam* p)
    {
        FreeText(ref p->layer);
        FreeText(ref p->linetype);
    }

    public static void delete(void* p, ulong size)
    {
        Marshal.FreeHGlobal(new IntPtr(p));
    }

    /// <summary>The layer name; an empty text (never null) when none is set. Owned by the parameters.</summary>
    public static char* xx_param_layer(xx_VisParam* p)
    {
        return p->layer != null ? p->layer : s_empty;
    }

    /// <summary>Keeps a copy of the text; the caller's buffer may go after the call. reserved is not used.</summary>
    public static void xx_param_set_layer(xx_VisParam* p, char* value, int reserved)
    {
        SetText(ref p->layer, value);
    }

    public static char* xx_param_linetype(xx_VisParam* p)
    {
        return p->linetype != null ? p->linetype : s_empty;
    }

    public static void xx_param_set_linetype(xx_VisParam* p, char* value, int reserved)
    {
        SetText(ref p->linetype, value);
    }

    public static ushort xx_param_color(xx_VisParam* p)
    {
        return p->color;
    }

    public static void xx_param_set_color(xx_VisParam* p, ushort value)
    {
        p->color = value;
    }

    public static ushort xx_param_lineweight(xx_VisParam* p)
    {
        return p->lineWeight;
    }

    public static void xx_param_set_lineweight(xx_VisParam* p, ushort value)
    {
        p->lineWeight = value;
    }

    /// <summary>Sets an integer system variable (a 16-bit value, as ADS passes it).</summary>
    public static void xx_ads_setvar(char* name, int value)
    {
        Application.SetSystemVariable(new string(name), unchecked((short)value));
    }

    public static void xx_undo_marker()
    {
        Undo("_M");
    }

    public static void xx_undo_back()
    {
        Undo("_B");
    }

    public static void xx_start_undo_group()
    {
        Undo("_BE");
    }

    public static void xx_end_undo_group()
    {
        Undo("_E");
    }

    /// <summary>Runs UNDO with the option in the active drawing; without one there is nothing to undo.</summary>
    private static void Undo(string option)
    {
        var doc = Application.DocumentManager.MdiActiveDocument;
        if (doc != null)
        {
            doc.Editor.Command("_.UNDO", option);
        }
    }

    private static void FreeText(ref char* text)
    {
        if (text != null)
        {
            Marshal.FreeHGlobal(new IntPtr(text));
            text = null;
        }
    }

    private static void SetText(ref char* text, char* value)
    {
        FreeText(ref text);
        if (value != null)
        {
            text = (char*)Marshal.StringToHGlobalUni(new string(value)).ToPointer();
        }
    }
}
