/*
 * Exposes fifteen remote operations of a SOAP web service as ordinary methods on a client proxy.
 * Each operation comes in three calling styles: a blocking call, a Begin/End pair built on
 * IAsyncResult, and an event-based Async form. Every style passes the operation name and an object
 * array of arguments to the inherited SoapHttpClientProtocol machinery. That machinery serializes
 * the arguments into a document/literal wrapped request, posts it, and turns the reply into an
 * object array whose first element is the return value. For the event-based form, each operation
 * keeps one lazily created SendOrPostCallback in a field; on completion a private On...Completed
 * handler rewraps the library's InvokeCompletedEventArgs and raises that operation's Completed
 * event.
 */
namespace CityServer.GeneralPorject {
    public partial class WorkFlowWsService : System.Web.Services.Protocols.SoapHttpClientProtocol {
        /// <summary>
        /// The attribute fixes the wire format. The SOAPAction header is urn:getWeChatUser, and the
        /// argument is wrapped in an element named after the method in the request namespace.
        /// Literal use means the XML follows the schema with no SOAP encoding, and the reply
        /// wrapper is read from the response namespace. Editing any of these values changes the
        /// message the server receives.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:getWeChatUser", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string getWeChatUser([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string data) {
            // Invoke looks this method up by the name string, so the string must match the C#
            // method name exactly, case included, and the array must follow the parameter order.
            // An error reply from the server comes out as an exception thrown here, not as a
            // return value.
            object[] results = this.Invoke("getWeChatUser", new object[] { data });
            // With no out parameters the reply holds a single value, the return element. Because
            // that element is nullable, a nil reply leaves results[0] null and the cast gives null
            // instead of throwing.
            return (string)results[0];
        }
        /// <summary>
        /// Starts the same request without blocking. The returned IAsyncResult must later go to
        /// EndgetWeChatUser, and callback runs once the reply arrives, with asyncState available on
        /// the result.
        /// </summary>
        public System.IAsyncResult BegingetWeChatUser(string data, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("getWeChatUser", new object[] { data }, callback, asyncState);
        }
        public string EndgetWeChatUser(System.IAsyncResult asyncResult) {
            // EndInvoke waits if the call is still running and rethrows any transport or server
            // error here, so failures on the Begin path surface at this point rather than in
            // BegingetWeChatUser.
            object[] results = this.EndInvoke(asyncResult);
            return (string)results[0];
        }
        public void getWeChatUserAsync(string data) {
            // With a null userState the completion event carries no caller token, so overlapping
            // calls made through this overload cannot be told apart in the handler.
            this.getWeChatUserAsync(data, null);
        }
        public void getWeChatUserAsync(string data, object userState) {
            // The delegate is built on first use and kept in the field, so later calls reuse one
            // SendOrPostCallback instead of allocating a new one each time.
            if (this.getWeChatUserOperationCompleted == null) {
                this.getWeChatUserOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetWeChatUserOperationCompleted);
            }
            // InvokeAsync returns at once. When the request finishes, the library posts the
            // delegate to the synchronization context that was current at this call, so under a UI
            // context the handler runs on that thread.
            this.InvokeAsync("getWeChatUser", new object[] { data }, this.getWeChatUserOperationCompleted, userState);
        }
        private void OngetWeChatUserOperationCompleted(object arg) {
            // With no subscribers the outcome, including any error, is dropped without notice.
            if (this.getWeChatUserCompleted != null) {
                // The library hands this handler InvokeCompletedEventArgs, so the cast holds; its
                // Results array has the same layout as the blocking call's.
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                // Error, Cancelled and UserState are passed through unchanged, so a handler should
                // check Error and Cancelled before reading the result.
                this.getWeChatUserCompleted(this, new getWeChatUserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        /// <summary>
        /// Same wrapped document/literal shape as getWeChatUser; only the action and the wrapper
        /// element change, to urn:GetCheckUpdata with its capital G.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:GetCheckUpdata", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string GetCheckUpdata([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string data) {
            // The name string must stay spelled GetCheckUpdata, matching this method, or Invoke
            // cannot find the method's metadata.
            object[] results = this.Invoke("GetCheckUpdata", new object[] { data });
            return (string)results[0];
        }
        public System.IAsyncResult BeginGetCheckUpdata(string data, System.AsyncCallback callback, object asyncState) {
            return this.BeginInvoke("GetCheckUpdata", new object[] { data }, callback, asyncState);
        }
        public string EndGetCheckUpdata(System.IAsyncResult asyncResult) {
            // Pass only the IAsyncResult returned by BeginGetCheckUpdata here, since the cast
            // assumes this operation's single string reply.
            object[] results = this.EndInvoke(asyncResult);
            return (string)results[0];
        }
        public void GetCheckUpdataAsync(string data) {
            // Shorthand for the overload below with no caller token.
            this.GetCheckUpdataAsync(data, null);
        }
        public void GetCheckUpdataAsync(string data, object userState) {
            if (this.GetCheckUpdataOperationCompleted == null) {
                // Each operation owns its own callback field, so starting GetCheckUpdata leaves
                // the delegate held for any other operation untouched.
                this.GetCheckUpdataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnGetCheckUpdataOperationCompleted);
            }
            this.InvokeAsync("GetCheckUpdata", new object[] { data }, this.GetCheckUpdataOperationCompleted, userState);
        }
        private void OnGetCheckUpdataOperationCompleted(object arg) {
            if (this.GetCheckUpdataCompleted != null) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                // A fresh GetCheckUpdataCompletedEventArgs is built for each completion, so every
                // handler call sees the Results of its own request.
                this.GetCheckUpdataCompleted(this, new GetCheckUpdataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        /// <summary>
        /// The action urn:getWorkNo and the wrapper element getWorkNo both come from this attribute
        /// and the method name.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:getWorkNo", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string getWorkNo([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string flowcode) {
            // The argument goes out as an unqualified element named flowcode, taken from the
            // parameter name, so renaming the parameter changes the request XML. A null flowcode
            // is sent as an element marked xsi:nil rather than left out, because the parameter is
            // nullable.
            object[] results = this.Invoke("getWorkNo", new object[] { flowcode });
            return (string)results[0];
        }
        public System.IAsyncResult BegingetWorkNo(string flowcode, System.AsyncCallback callback, object asyncState) {
            // Uses the same argument array as the blocking form, so both paths put the same XML on
            // the wire.
            return this.BeginInvoke("getWorkNo", new object[] { flowcode }, callback, asyncState);
        }
        public string EndgetWorkNo(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Yields null when the server replies with a nil return element, exactly like the
            // blocking getWorkNo.
            return (string)results[0];
        }
        public void getWorkNoAsync(string flowcode) {
            this.getWorkNoAsync(flowcode, null);
        }
        public void getWorkNoAsync(string flowcode, object userState) {
            if (this.getWorkNoOperationCompleted == null) {
                // The delegate points at OngetWorkNoOperationCompleted, so completions of this
                // operation raise only getWorkNoCompleted.
                this.getWorkNoOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetWorkNoOperationCompleted);
            }
            this.InvokeAsync("getWorkNo", new object[] { flowcode }, this.getWorkNoOperationCompleted, userState);
        }
        private void OngetWorkNoOperationCompleted(object arg) {
            if (this.getWorkNoCompleted != null) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                // UserState is the token given to getWorkNoAsync, or null from the one-argument
                // overload.
                this.getWorkNoCompleted(this, new getWorkNoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        /// <summary>
        /// The action urn:chargeWorkFee is sent as the SOAPAction header, and the server uses it
        /// together with the wrapper element to choose the operation.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:chargeWorkFee", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string chargeWorkFee([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string param) {
            // The single argument travels as an element named param inside the chargeWorkFee
            // wrapper, and the reply string is whatever the return element holds.
            object[] results = this.Invoke("chargeWorkFee", new object[] { param });
            return (string)results[0];
        }
        public System.IAsyncResult BeginchargeWorkFee(string param, System.AsyncCallback callback, object asyncState) {
            // callback may be null; the result is then collected only by calling EndchargeWorkFee
            // with the returned IAsyncResult.
            return this.BeginInvoke("chargeWorkFee", new object[] { param }, callback, asyncState);
        }
        public string EndchargeWorkFee(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // This is the point where an error from a call started by BeginchargeWorkFee is
            // thrown.
            return (string)results[0];
        }
        public void chargeWorkFeeAsync(string param) {
            this.chargeWorkFeeAsync(param, null);
        }
        public void chargeWorkFeeAsync(string param, object userState) {
            if (this.chargeWorkFeeOperationCompleted == null) {
                // Built at most once per proxy instance, on the first chargeWorkFeeAsync call.
                this.chargeWorkFeeOperationCompleted = new System.Threading.SendOrPostCallback(this.OnchargeWorkFeeOperationCompleted);
            }
            // Control returns before any reply; the outcome arrives only through
            // chargeWorkFeeCompleted.
            this.InvokeAsync("chargeWorkFee", new object[] { param }, this.chargeWorkFeeOperationCompleted, userState);
        }
        private void OnchargeWorkFeeOperationCompleted(object arg) {
            if (this.chargeWorkFeeCompleted != null) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                // The event args carry Error, so a failed request still raises the event rather
                // than throwing.
                this.chargeWorkFeeCompleted(this, new chargeWorkFeeCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        /// <summary>
        /// This operation takes two arguments, both placed inside the addCardByOldcard wrapper
        /// element in declaration order.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:addCardByOldcard", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string addCardByOldcard([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string cardno, [System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string billno) {
            // The array order is cardno then billno, matching the parameters. Invoke serializes by
            // position, so swapping the two would send each value under the other's element name.
            object[] results = this.Invoke("addCardByOldcard", new object[] { cardno, billno });
            return (string)results[0];
        }
        public System.IAsyncResult BeginaddCardByOldcard(string cardno, string billno, System.AsyncCallback callback, object asyncState) {
            // The Begin form must build its array in the same cardno, billno order as the blocking
            // call.
            return this.BeginInvoke("addCardByOldcard", new object[] { cardno, billno }, callback, asyncState);
        }
        public string EndaddCardByOldcard(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // The reply is a single string, as for the one-argument operations.
            return (string)results[0];
        }
        public void addCardByOldcardAsync(string cardno, string billno) {
            // Forwards both arguments unchanged and supplies a null caller token.
            this.addCardByOldcardAsync(cardno, billno, null);
        }
        public void addCardByOldcardAsync(string cardno, string billno, object userState) {
            if (this.addCardByOldcardOperationCompleted == null) {
                this.addCardByOldcardOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddCardByOldcardOperationCompleted);
            }
            // The same two-element order is required on the event-based path.
            this.InvokeAsync("addCardByOldcard", new object[] { cardno, billno }, this.addCardByOldcardOperationCompleted, userState);
        }
        private void OnaddCardByOldcardOperationCompleted(object arg) {
            if (this.addCardByOldcardCompleted != null) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                // Raised only when a handler is attached to addCardByOldcardCompleted.
                this.addCardByOldcardCompleted(this, new addCardByOldcardCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        /// <summary>
        /// Action urn:saveFlowFiles in the shared request and response namespace.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:saveFlowFiles", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string saveFlowFiles([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string data) {
            // data is sent as one nullable element; what the server expects inside it is not
            // checked here.
            object[] results = this.Invoke("saveFlowFiles", new object[] { data });
            return (string)results[0];
        }
        public System.IAsyncResult BeginsaveFlowFiles(string data, System.AsyncCallback callback, object asyncState) {
            // Starts saveFlowFiles in the background; finish it with EndsaveFlowFiles.
            return this.BeginInvoke("saveFlowFiles", new object[] { data }, callback, asyncState);
        }
        public string EndsaveFlowFiles(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Returns null when the server replies with a nil return element.
            return (string)results[0];
        }
        public void saveFlowFilesAsync(string data) {
            this.saveFlowFilesAsync(data, null);
        }
        public void saveFlowFilesAsync(string data, object userState) {
            if (this.saveFlowFilesOperationCompleted == null) {
                // Cached for reuse by every later saveFlowFilesAsync call on this instance.
                this.saveFlowFilesOperationCompleted = new System.Threading.SendOrPostCallback(this.OnsaveFlowFilesOperationCompleted);
            }
            // The userState is handed back unchanged in saveFlowFilesCompleted, which lets a
            // handler match replies to requests.
            this.InvokeAsync("saveFlowFiles", new object[] { data }, this.saveFlowFilesOperationCompleted, userState);
        }
        private void OnsaveFlowFilesOperationCompleted(object arg) {
            if (this.saveFlowFilesCompleted != null) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                // Results, Error, Cancelled and UserState come straight from the library's
                // completion data.
                this.saveFlowFilesCompleted(this, new saveFlowFilesCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        /// <summary>
        /// Action urn:addAssignuser; the wrapper element name is the method name as written,
        /// lower-case first letter included.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:addAssignuser", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string addAssignuser([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string data) {
            // Blocks the calling thread until the server answers or the request fails.
            object[] results = this.Invoke("addAssignuser", new object[] { data });
            return (string)results[0];
        }
        public System.IAsyncResult BeginaddAssignuser(string data, System.AsyncCallback callback, object asyncState) {
            // Nothing is sent back through the return value except the IAsyncResult handle, and
            // the reply must be claimed with EndaddAssignuser.
            return this.BeginInvoke("addAssignuser", new object[] { data }, callback, asyncState);
        }
        public string EndaddAssignuser(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Cast to string because addAssignuser returns a single string element.
            return (string)results[0];
        }
        public void addAssignuserAsync(string data) {
            this.addAssignuserAsync(data, null);
        }
        public void addAssignuserAsync(string data, object userState) {
            if (this.addAssignuserOperationCompleted == null) {
                // Created once and reused, like the callbacks of the other operations.
                this.addAssignuserOperationCompleted = new System.Threading.SendOrPostCallback(this.OnaddAssignuserOperationCompleted);
            }
            // The completion is posted to the synchronization context captured here.
            this.InvokeAsync("addAssignuser", new object[] { data }, this.addAssignuserOperationCompleted, userState);
        }
        private void OnaddAssignuserOperationCompleted(object arg) {
            if (this.addAssignuserCompleted != null) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                // With no subscriber the reply is discarded.
                this.addAssignuserCompleted(this, new addAssignuserCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        /// <summary>
        /// Action urn:getSelfUserTaskap. This is a separate operation from getSelfUserTask further
        /// down, with its own action, fields and event.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:getSelfUserTaskap", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string getSelfUserTaskap([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string data) {
            // The method name string must keep the ap suffix, or Invoke resolves nothing for this
            // call.
            object[] results = this.Invoke("getSelfUserTaskap", new object[] { data });
            return (string)results[0];
        }
        public System.IAsyncResult BegingetSelfUserTaskap(string data, System.AsyncCallback callback, object asyncState) {
            // Matching Begin half of the getSelfUserTaskap pair.
            return this.BeginInvoke("getSelfUserTaskap", new object[] { data }, callback, asyncState);
        }
        public string EndgetSelfUserTaskap(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Rethrows any error from the request started by BegingetSelfUserTaskap.
            return (string)results[0];
        }
        public void getSelfUserTaskapAsync(string data) {
            this.getSelfUserTaskapAsync(data, null);
        }
        public void getSelfUserTaskapAsync(string data, object userState) {
            if (this.getSelfUserTaskapOperationCompleted == null) {
                // Points at OngetSelfUserTaskapOperationCompleted, not at the handler of
                // getSelfUserTask.
                this.getSelfUserTaskapOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetSelfUserTaskapOperationCompleted);
            }
            this.InvokeAsync("getSelfUserTaskap", new object[] { data }, this.getSelfUserTaskapOperationCompleted, userState);
        }
        private void OngetSelfUserTaskapOperationCompleted(object arg) {
            if (this.getSelfUserTaskapCompleted != null) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                // Raises getSelfUserTaskapCompleted with the library's completion values copied
                // through.
                this.getSelfUserTaskapCompleted(this, new getSelfUserTaskapCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        /// <summary>
        /// Action urn:DeleteCheckdata, with the capital D kept in both the action and the wrapper
        /// element.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:DeleteCheckdata", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string DeleteCheckdata([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string data) {
            // Invoke returns only after the server has answered, so the returned string reflects
            // the finished request.
            object[] results = this.Invoke("DeleteCheckdata", new object[] { data });
            return (string)results[0];
        }
        public System.IAsyncResult BeginDeleteCheckdata(string data, System.AsyncCallback callback, object asyncState) {
            // Begin half for DeleteCheckdata; pair it with EndDeleteCheckdata.
            return this.BeginInvoke("DeleteCheckdata", new object[] { data }, callback, asyncState);
        }
        public string EndDeleteCheckdata(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Returns the single string reply, or null for a nil element.
            return (string)results[0];
        }
        public void DeleteCheckdataAsync(string data) {
            this.DeleteCheckdataAsync(data, null);
        }
        public void DeleteCheckdataAsync(string data, object userState) {
            if (this.DeleteCheckdataOperationCompleted == null) {
                // Lazily built delegate, stored so repeated DeleteCheckdataAsync calls share it.
                this.DeleteCheckdataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnDeleteCheckdataOperationCompleted);
            }
            this.InvokeAsync("DeleteCheckdata", new object[] { data }, this.DeleteCheckdataOperationCompleted, userState);
        }
        private void OnDeleteCheckdataOperationCompleted(object arg) {
            if (this.DeleteCheckdataCompleted != null) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                // UserState lets a handler tell which DeleteCheckdataAsync call finished.
                this.DeleteCheckdataCompleted(this, new DeleteCheckdataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        /// <summary>
        /// Action urn:updateProjectData in the shared namespace.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:updateProjectData", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string updateProjectData([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string data) {
            // The data string is sent as given, and a null value goes out as a nil element.
            object[] results = this.Invoke("updateProjectData", new object[] { data });
            return (string)results[0];
        }
        public System.IAsyncResult BeginupdateProjectData(string data, System.AsyncCallback callback, object asyncState) {
            // Starts updateProjectData without waiting for the server.
            return this.BeginInvoke("updateProjectData", new object[] { data }, callback, asyncState);
        }
        public string EndupdateProjectData(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Blocks until the Begin call completes if it has not finished yet.
            return (string)results[0];
        }
        public void updateProjectDataAsync(string data) {
            this.updateProjectDataAsync(data, null);
        }
        public void updateProjectDataAsync(string data, object userState) {
            if (this.updateProjectDataOperationCompleted == null) {
                // Set on the first call and kept for the life of the proxy instance.
                this.updateProjectDataOperationCompleted = new System.Threading.SendOrPostCallback(this.OnupdateProjectDataOperationCompleted);
            }
            this.InvokeAsync("updateProjectData", new object[] { data }, this.updateProjectDataOperationCompleted, userState);
        }
        private void OnupdateProjectDataOperationCompleted(object arg) {
            if (this.updateProjectDataCompleted != null) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                // Handlers receive the sender as this proxy and the per-call result data.
                this.updateProjectDataCompleted(this, new updateProjectDataCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        /// <summary>
        /// Action urn:getSelfUserTask, the operation without the ap suffix.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:getSelfUserTask", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string getSelfUserTask([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string data) {
            // Runs synchronously and returns the server's single string result.
            object[] results = this.Invoke("getSelfUserTask", new object[] { data });
            return (string)results[0];
        }
        public System.IAsyncResult BegingetSelfUserTask(string data, System.AsyncCallback callback, object asyncState) {
            // Same argument array as the blocking form, sent in the background.
            return this.BeginInvoke("getSelfUserTask", new object[] { data }, callback, asyncState);
        }
        public string EndgetSelfUserTask(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Errors from the background call are thrown here.
            return (string)results[0];
        }
        public void getSelfUserTaskAsync(string data) {
            this.getSelfUserTaskAsync(data, null);
        }
        public void getSelfUserTaskAsync(string data, object userState) {
            if (this.getSelfUserTaskOperationCompleted == null) {
                // The callback is stored once and reused by each getSelfUserTaskAsync call.
                this.getSelfUserTaskOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetSelfUserTaskOperationCompleted);
            }
            this.InvokeAsync("getSelfUserTask", new object[] { data }, this.getSelfUserTaskOperationCompleted, userState);
        }
        private void OngetSelfUserTaskOperationCompleted(object arg) {
            if (this.getSelfUserTaskCompleted != null) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                // Raised only when getSelfUserTaskCompleted has a subscriber.
                this.getSelfUserTaskCompleted(this, new getSelfUserTaskCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        /// <summary>
        /// The only operation here whose reply is an array, and one of two with more than one
        /// argument.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:getMethodValByBillno", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string[] getMethodValByBillno([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string billno, [System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string flowid, [System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string jsonstr) {
            // The three arguments go in the order billno, flowid, jsonstr; each becomes an element
            // named after its parameter inside the getMethodValByBillno wrapper.
            object[] results = this.Invoke("getMethodValByBillno", new object[] { billno, flowid, jsonstr });
            // The reply's repeated return elements become this string array in document order. A
            // nil reply gives null here, and the cast to string[] passes null through.
            return (string[])results[0];
        }
        public System.IAsyncResult BegingetMethodValByBillno(string billno, string flowid, string jsonstr, System.AsyncCallback callback, object asyncState) {
            // The Begin form uses the same three-element order.
            return this.BeginInvoke("getMethodValByBillno", new object[] { billno, flowid, jsonstr }, callback, asyncState);
        }
        public string[] EndgetMethodValByBillno(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Cast to string[], not string, because this operation returns a sequence of elements.
            return (string[])results[0];
        }
        public void getMethodValByBillnoAsync(string billno, string flowid, string jsonstr) {
            // Forwards all three arguments with a null caller token.
            this.getMethodValByBillnoAsync(billno, flowid, jsonstr, null);
        }
        public void getMethodValByBillnoAsync(string billno, string flowid, string jsonstr, object userState) {
            if (this.getMethodValByBillnoOperationCompleted == null) {
                this.getMethodValByBillnoOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetMethodValByBillnoOperationCompleted);
            }
            // The event-based path must keep the same billno, flowid, jsonstr order.
            this.InvokeAsync("getMethodValByBillno", new object[] { billno, flowid, jsonstr }, this.getMethodValByBillnoOperationCompleted, userState);
        }
        private void OngetMethodValByBillnoOperationCompleted(object arg) {
            if (this.getMethodValByBillnoCompleted != null) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                // The operation-specific event args receive the raw Results array whose first
                // element is the string array.
                this.getMethodValByBillnoCompleted(this, new getMethodValByBillnoCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        /// <summary>
        /// Action urn:getProjectList in the shared namespace.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:getProjectList", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string getProjectList([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string data) {
            // Blocks until the server replies; the list comes back as one string value.
            object[] results = this.Invoke("getProjectList", new object[] { data });
            return (string)results[0];
        }
        public System.IAsyncResult BegingetProjectList(string data, System.AsyncCallback callback, object asyncState) {
            // Starts getProjectList in the background.
            return this.BeginInvoke("getProjectList", new object[] { data }, callback, asyncState);
        }
        public string EndgetProjectList(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Collects the reply begun by BegingetProjectList.
            return (string)results[0];
        }
        public void getProjectListAsync(string data) {
            this.getProjectListAsync(data, null);
        }
        public void getProjectListAsync(string data, object userState) {
            if (this.getProjectListOperationCompleted == null) {
                // Cached delegate for getProjectList completions.
                this.getProjectListOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetProjectListOperationCompleted);
            }
            this.InvokeAsync("getProjectList", new object[] { data }, this.getProjectListOperationCompleted, userState);
        }
        private void OngetProjectListOperationCompleted(object arg) {
            if (this.getProjectListCompleted != null) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                // The event is raised on the context captured when getProjectListAsync was called.
                this.getProjectListCompleted(this, new getProjectListCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        /// <summary>
        /// Action urn:getBusFinishBillistap, spelled exactly as the method name.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:getBusFinishBillistap", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string getBusFinishBillistap([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string data) {
            // The operation name string must match this method's spelling for the lookup to
            // succeed.
            object[] results = this.Invoke("getBusFinishBillistap", new object[] { data });
            return (string)results[0];
        }
        public System.IAsyncResult BegingetBusFinishBillistap(string data, System.AsyncCallback callback, object asyncState) {
            // Begin half of the getBusFinishBillistap pair.
            return this.BeginInvoke("getBusFinishBillistap", new object[] { data }, callback, asyncState);
        }
        public string EndgetBusFinishBillistap(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Returns the string reply, or null for a nil element.
            return (string)results[0];
        }
        public void getBusFinishBillistapAsync(string data) {
            this.getBusFinishBillistapAsync(data, null);
        }
        public void getBusFinishBillistapAsync(string data, object userState) {
            if (this.getBusFinishBillistapOperationCompleted == null) {
                // Created once per proxy and reused afterwards.
                this.getBusFinishBillistapOperationCompleted = new System.Threading.SendOrPostCallback(this.OngetBusFinishBillistapOperationCompleted);
            }
            this.InvokeAsync("getBusFinishBillistap", new object[] { data }, this.getBusFinishBillistapOperationCompleted, userState);
        }
        private void OngetBusFinishBillistapOperationCompleted(object arg) {
            if (this.getBusFinishBillistapCompleted != null) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                // The library's completion values are copied into
                // getBusFinishBillistapCompletedEventArgs unchanged.
                this.getBusFinishBillistapCompleted(this, new getBusFinishBillistapCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
        /// <summary>
        /// Action urn:dealBill in the shared request and response namespace.
        /// </summary>
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:dealBill", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string dealBill([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string data) {
            // Sends data as one nullable element and waits for the single string result.
            object[] results = this.Invoke("dealBill", new object[] { data });
            return (string)results[0];
        }
        public System.IAsyncResult BegindealBill(string data, System.AsyncCallback callback, object asyncState) {
            // Starts dealBill without blocking; the reply is claimed with EnddealBill.
            return this.BeginInvoke("dealBill", new object[] { data }, callback, asyncState);
        }
        public string EnddealBill(System.IAsyncResult asyncResult) {
            object[] results = this.EndInvoke(asyncResult);
            // Any error from the background dealBill call is thrown here.
            return (string)results[0];
        }
        public void dealBillAsync(string data) {
            // Shorthand that passes no caller token.
            this.dealBillAsync(data, null);
        }
        public void dealBillAsync(string data, object userState) {
            if (this.dealBillOperationCompleted == null) {
                // Lazily built, like every other completion delegate in this class.
                this.dealBillOperationCompleted = new System.Threading.SendOrPostCallback(this.OndealBillOperationCompleted);
            }
            // Returns immediately; the outcome arrives through dealBillCompleted.
            this.InvokeAsync("dealBill", new object[] { data }, this.dealBillOperationCompleted, userState);
        }
        private void OndealBillOperationCompleted(object arg) {
            if (this.dealBillCompleted != null) {
                System.Web.Services.Protocols.InvokeCompletedEventArgs invokeArgs = (System.Web.Services.Protocols.InvokeCompletedEventArgs)arg;
                // Error and Cancelled are passed through, so handlers must check them before using
                // the result.
                this.dealBillCompleted(this, new dealBillCompletedEventArgs(invokeArgs.Results, invokeArgs.Error, invokeArgs.Cancelled, invokeArgs.UserState));
            }
        }
    }
}
