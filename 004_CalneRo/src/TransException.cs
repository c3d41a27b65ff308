/*
 * A Thrift exception struct carrying two optional strings: the operation called and the reason.
 * The property setters raise the matching __isset flag, and Read assigns through those setters, so
 * the flags reflect which fields arrived. Write and ToString emit a field only when it is both
 * flagged and non-null. Field IDs 1 and 2 with type String must match the peer's definition;
 * unknown or mistyped fields are skipped on read.
 */
using System;
using System.ServiceModel.Web;
using System.Text;
using Thrift;
using Thrift.Collections;
using Thrift.Protocol;
using Thrift.Protocol.Entities;
using Thrift.Transport;

/// <summary>
/// 异常类
/// </summary>
[Serializable]
public partial class TransException : TException, TBase, TAbstractBase
{
    private string _whatOp;

    private string _why;

    /// <summary>
    /// Public flags record which fields were assigned. Assigning null still raises the flag, but
    /// Write and ToString then skip that field.
    /// </summary>
    public Isset __isset;

    [Serializable]
    public struct Isset
    {
        public bool whatOp;

        public bool why;
    }

    /// <summary>
    /// 调用的方法
    /// </summary>
    public string WhatOp
    {
        get
        {
            return _whatOp;
        }
        set
        {
            __isset.whatOp = true;
            this._whatOp = value;
        }
    }

    /// <summary>
    /// 错误消息
    /// </summary>
    public string Why
    {
        get
        {
            return _why;
        }
        set
        {
            __isset.why = true;
            this._why = value;
        }
    }

    public TransException()
    {
    }

    public void Read(TProtocol iprot)
    {
        // The depth counter is raised before reading and lowered in the finally, so a failed read
        // still restores it.
        iprot.IncrementRecursionDepth();
        try
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                // A Stop field marks the end of the struct, which is the only exit from this loop.
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1:
                        if (field.Type == TType.String)
                        {
                            WhatOp = iprot.ReadString();
                        }
                        else
                        {
                            // A field with ID 1 but the wrong type is skipped so the stream stays
                            // aligned on the next field header.
                            TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    case 2:
                        if (field.Type == TType.String)
                        {
                            Why = iprot.ReadString();
                        }
                        else
                        {
                            TProtocolUtil.Skip(iprot, field.Type);
                        }
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
            return;
        }
        finally
        {
            iprot.DecrementRecursionDepth();
        }
    }

    public void Write(TProtocol oprot)
    {
        oprot.IncrementRecursionDepth();
        try
        {
            TStruct struc = new TStruct("TransException");
            oprot.WriteStructBegin(struc);
            // A single TField value is reused; each block overwrites its name, type and ID before
            // writing.
            TField field = default(TField);
            if (WhatOp != null && __isset.whatOp)
            {
                field.Name = "whatOp";
                field.Type = TType.String;
                field.ID = 1;
                oprot.WriteFieldBegin(field);
                oprot.WriteString(WhatOp);
                oprot.WriteFieldEnd();
            }
            if (Why != null && __isset.why)
            {
                field.Name = "why";
                field.Type = TType.String;
                field.ID = 2;
                oprot.WriteFieldBegin(field);
                oprot.WriteString(Why);
                oprot.WriteFieldEnd();
            }
            // The stop marker is required so that Read's loop terminates on the receiving side.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }
        finally
        {
            oprot.DecrementRecursionDepth();
        }
    } 
    
    public override string ToString()
    {
        StringBuilder sb = new StringBuilder("TransException(");
        bool first = true;
        if (WhatOp != null && __isset.whatOp)
        {
            // "first" controls the separator: both fields give "TransException(WhatOp: x, Why:
            // y)", while only Why gives "TransException(Why: y)".
            if(!first) sb.Append(", ");
            first = false;
            sb.Append("WhatOp: ");
            sb.Append(WhatOp);
        }
        if (Why != null && __isset.why)
        {
            if(!first) sb.Append(", ");
            first = false;
            sb.Append("Why: ");
            sb.Append(Why);
        }
        sb.Append(")");
        return sb.ToString();
    }

}
