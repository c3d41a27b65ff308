/*
 * Forwards change notifications for tags, blobs, users, roles, user groups, security zones,
 * picture tag lists, redundancy status and client security connections through the
 * QUARALIACallback interface as remote calls. Every method follows the same sequence on a fresh
 * ProxyHelper: prepare, write the arguments, invoke, then finish. It stops at the first step that
 * reports a nonzero status. The ObjectId and ObjectIds identifiers are built on first read and
 * cached in the inherited fields.
 */
using System;
using System.Collections.Generic;
using Seldenor;
namespace MELRIMEX {
/// <summary>
/// Client proxy for the QUARALIACallback interface: each method serializes its arguments and makes
/// a synchronous INVOKE call, returning 0 on success or the first nonzero status from prepare,
/// invoke or finish.
/// </summary>
class QUARALIACallbackProxyImpl : ProxyObject, QUARALIACallback {
 /// <summary>
 /// Assigned only while m_objectId is null, so every read after the first returns the same cached
 /// string.
 /// </summary>
 public override string ObjectId {
  get {
   if (m_objectId == null) {
    m_objectId = "::MELRIMEX::QUARALIACallback";
   }
   return m_objectId;
  }
 }
 /// <summary>
 /// Two entries: the generic object identifier first, then this interface's identifier. The array
 /// is created once and the same instance is returned on every later read.
 /// </summary>
 public override string[] ObjectIds {
  get {
   if (m_objectIds == null) {
    m_objectIds = new string[2];
    m_objectIds[0] = "::SELDENOR::Object";
    m_objectIds[1] = "::MELRIMEX::QUARALIACallback";
   }
   return m_objectIds;
  }
 }
 /// <summary>
 /// Adds no state of its own; all setup comes from ProxyObject.
 /// </summary>
 public QUARALIACallbackProxyImpl()
	: base()
 {
 }
 public int CbkTagFieldChange(List<BrkTagPubData> FieldValueArray) {
  // Locking on the instance lets only one of these methods on this proxy run its prepare, write,
  // invoke and finish sequence at a time.
  lock (this) {
    // A new helper is built for every call and never reused. The string passed is the operation
    // name, which matches the method name in every method here.
    ProxyHelper helper = new ProxyHelper(this, "CbkTagFieldChange", OperationMode.INVOKE, OperationAsync.SYNC);
    int s = 0;
    // If preparation fails, nothing is written or invoked, and the caller gets that status
    // unchanged.
    if ((s = helper.PrepareIPC()) != 0)    {
     return s;
    }

    // The list is written only after PrepareIPC has returned 0.
    helper.Writer.Write(FieldValueArray);

    // If the invoke fails, FinishIPC is skipped and the invoke status is returned.
    if((s = helper.InvokeIPC()) != 0)    {
     return s;
    }

    // On this path prepare and invoke both returned 0, so the result is whatever FinishIPC
    // reports.
    return helper.FinishIPC();
  }
 }

 /// <summary>
 /// Same sequence as the list-based methods, but the single payload is a BlobStream.
 /// </summary>
 public int CbkBlobTagFieldChange(BlobStream FieldValueBlob) {
  lock (this) {
    ProxyHelper helper = new ProxyHelper(this, "CbkBlobTagFieldChange", OperationMode.INVOKE, OperationAsync.SYNC);
    int s = 0;
    if ((s = helper.PrepareIPC()) != 0)    {
     return s;
    }

    helper.Writer.Write(FieldValueBlob);

    if((s = helper.InvokeIPC()) != 0)    {
     return s;
    }

    return helper.FinishIPC();
  }
 }

 /// <summary>
 /// The Write calls set the order of the arguments, here the property list followed by the
 /// ChangeTypes bytes.
 /// </summary>
 public int CbkUserPropertiesChange(List<BrkUserProperty> UserPropArray, List<byte> ChangeTypes) {
  lock (this) {
    ProxyHelper helper = new ProxyHelper(this, "CbkUserPropertiesChange", OperationMode.INVOKE, OperationAsync.SYNC);
    int s = 0;
    if ((s = helper.PrepareIPC()) != 0)    {
     return s;
    }

    helper.Writer.Write(UserPropArray);
    helper.Writer.Write(ChangeTypes);

    if((s = helper.InvokeIPC()) != 0)    {
     return s;
    }

    return helper.FinishIPC();
  }
 }

 /// <summary>
 /// This method writes ChangeTypes before the data list, the reverse of the other two-list methods,
 /// so the reading side must expect this order.
 /// </summary>
 public int CbkUserLogonInfosChange(List<byte> ChangeTypes, List<BrkLogonData> LogonDatas) {
  lock (this) {
    ProxyHelper helper = new ProxyHelper(this, "CbkUserLogonInfosChange", OperationMode.INVOKE, OperationAsync.SYNC);
    int s = 0;
    if ((s = helper.PrepareIPC()) != 0)    {
     return s;
    }

    helper.Writer.Write(ChangeTypes);
    helper.Writer.Write(LogonDatas);

    if((s = helper.InvokeIPC()) != 0)    {
     return s;
    }

    return helper.FinishIPC();
  }
 }

 /// <summary>
 /// Writes the role property list, then ChangeTypes.
 /// </summary>
 public int CbkRolePropertiesChange(List<BrkRoleProperty> RolePropArray, List<byte> ChangeTypes) {
  lock (this) {
    ProxyHelper helper = new ProxyHelper(this, "CbkRolePropertiesChange", OperationMode.INVOKE, OperationAsync.SYNC);
    int s = 0;
    if ((s = helper.PrepareIPC()) != 0)    {
     return s;
    }

    helper.Writer.Write(RolePropArray);
    helper.Writer.Write(ChangeTypes);

    if((s = helper.InvokeIPC()) != 0)    {
     return s;
    }

    return helper.FinishIPC();
  }
 }

 public int CbkUserRoleInfoChange(List<BrkUserRoleInfo> RoleUserInfoArray, List<byte> ChangeTypes) {
  lock (this) {
    ProxyHelper helper = new ProxyHelper(this, "CbkUserRoleInfoChange", OperationMode.INVOKE, OperationAsync.SYNC);
    int s = 0;
    if ((s = helper.PrepareIPC()) != 0)    {
     return s;
    }

    helper.Writer.Write(RoleUserInfoArray);
    helper.Writer.Write(ChangeTypes);

    if((s = helper.InvokeIPC()) != 0)    {
     return s;
    }

    return helper.FinishIPC();
  }
 }

 /// <summary>
 /// Writes the user group property list, then ChangeTypes.
 /// </summary>
 public int CbkUserGroupPropertiesChange(List<BrkUserGroupProperty> UserGroupPropertyArray, List<byte> ChangeTypes) {
  lock (this) {
    ProxyHelper helper = new ProxyHelper(this, "CbkUserGroupPropertiesChange", OperationMode.INVOKE, OperationAsync.SYNC);
    int s = 0;
    if ((s = helper.PrepareIPC()) != 0)    {
     return s;
    }

    helper.Writer.Write(UserGroupPropertyArray);
    helper.Writer.Write(ChangeTypes);

    if((s = helper.InvokeIPC()) != 0)    {
     return s;
    }

    return helper.FinishIPC();
  }
 }

 public int CbkUserGroupInfoChange(List<BrkUserGroupInfo> UserGroupInfoArray, List<byte> ChangeTypes) {
  lock (this) {
    ProxyHelper helper = new ProxyHelper(this, "CbkUserGroupInfoChange", OperationMode.INVOKE, OperationAsync.SYNC);
    int s = 0;
    if ((s = helper.PrepareIPC()) != 0)    {
     return s;
    }

    helper.Writer.Write(UserGroupInfoArray);
    helper.Writer.Write(ChangeTypes);

    if((s = helper.InvokeIPC()) != 0)    {
     return s;
    }

    return helper.FinishIPC();
  }
 }

 /// <summary>
 /// Writes the security zone property list, then ChangeTypes.
 /// </summary>
 public int CbkSecurityZonePropertiesChange(List<BrkSecurityZoneProperty> SecurityZonePropertyArray, List<byte> ChangeTypes) {
  lock (this) {
    ProxyHelper helper = new ProxyHelper(this, "CbkSecurityZonePropertiesChange", OperationMode.INVOKE, OperationAsync.SYNC);
    int s = 0;
    if ((s = helper.PrepareIPC()) != 0)    {
     return s;
    }

    helper.Writer.Write(SecurityZonePropertyArray);
    helper.Writer.Write(ChangeTypes);

    if((s = helper.InvokeIPC()) != 0)    {
     return s;
    }

    return helper.FinishIPC();
  }
 }

 /// <summary>
 /// Writes the picture tag list items, then ChangeTypes.
 /// </summary>
 public int CbkPicUsingTagListChange(List<BrkPicTagListItem> TagListItemArray, List<byte> ChangeTypes) {
  lock (this) {
    ProxyHelper helper = new ProxyHelper(this, "CbkPicUsingTagListChange", OperationMode.INVOKE, OperationAsync.SYNC);
    int s = 0;
    if ((s = helper.PrepareIPC()) != 0)    {
     return s;
    }

    helper.Writer.Write(TagListItemArray);
    helper.Writer.Write(ChangeTypes);

    if((s = helper.InvokeIPC()) != 0)    {
     return s;
    }

    return helper.FinishIPC();
  }
 }

 /// <summary>
 /// The status is written as a single int, the only payload of this call.
 /// </summary>
 public int CbkRedunStatusChange(int RedunStatus) {
  lock (this) {
    ProxyHelper helper = new ProxyHelper(this, "CbkRedunStatusChange", OperationMode.INVOKE, OperationAsync.SYNC);
    int s = 0;
    if ((s = helper.PrepareIPC()) != 0)    {
     return s;
    }

    helper.Writer.Write(RedunStatus);

    if((s = helper.InvokeIPC()) != 0)    {
     return s;
    }

    return helper.FinishIPC();
  }
 }

 /// <summary>
 /// The status int is written before the Token long, in parameter order.
 /// </summary>
 public int CbkClientSecurityConnectionStatusChange(int nStatus, long Token) {
  lock (this) {
    ProxyHelper helper = new ProxyHelper(this, "CbkClientSecurityConnectionStatusChange", OperationMode.INVOKE, OperationAsync.SYNC);
    int s = 0;
    if ((s = helper.PrepareIPC()) != 0)    {
     return s;
    }

    helper.Writer.Write(nStatus);
    helper.Writer.Write(Token);

    if((s = helper.InvokeIPC()) != 0)    {
     return s;
    }

    return helper.FinishIPC();
  }
 }

}
}
