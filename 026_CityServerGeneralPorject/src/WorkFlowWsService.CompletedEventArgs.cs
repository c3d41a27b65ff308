// The completion delegates and event arguments of WorkFlowWsService's event-style calls, which its files raise
// and do not hold: each hands on the call's result as its End method returns it.
namespace CityServer.GeneralPorject {
    public partial class WorkFlowWsService {
        // The flow's start (submit), which REST calls and the class's other files do not hold; written in the form of
        // its other operations.
        [System.Web.Services.Protocols.SoapDocumentMethod("urn:submit", RequestNamespace = "http://service.webservice.com", ResponseNamespace = "http://service.webservice.com", Use = System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle = System.Web.Services.Protocols.SoapParameterStyle.Wrapped)]
        [return: System.Xml.Serialization.XmlElement("return", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
        public string submit([System.Xml.Serialization.XmlElement(Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)] string data) {
            // Invoke finds this method's SOAP attributes by the name passed, so the string must
            // stay equal to the method's own name. The single argument travels as the wrapped
            // element named data.
            object[] results = this.Invoke("submit", new object[] { data });
            // The reply holds one value, the return element, so slot 0 is all there is. IsNullable
            // lets that value come back null, and the cast passes a null through unchanged.
            return (string)results[0];
        }
    }

    /// <summary>
    /// Handlers get the object that raised the event plus these args. The args carry
    /// getCheckMeter's reply along with any error, the cancel flag and the caller's token.
    /// </summary>
    public delegate void getCheckMeterCompletedEventHandler(object sender, getCheckMeterCompletedEventArgs e);

    public partial class getCheckMeterCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getCheckMeterCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Only slot 0 is read. A null reply comes back as null, a non-string value throws
                // InvalidCastException, and an empty array throws IndexOutOfRangeException.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Same shape as every handler in this namespace: sender first, then args whose Result may
    /// throw instead of returning a value.
    /// </summary>
    public delegate void getBillDataInfoCompletedEventHandler(object sender, getBillDataInfoCompletedEventArgs e);

    public partial class getBillDataInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// The reply array is kept by reference, not copied. Any change made to it elsewhere after
        /// construction shows up through Result.
        /// </summary>
        private object[] results;

        internal getBillDataInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // When Error is set this throws TargetInvocationException wrapping that error.
                // When Cancelled is set it throws InvalidOperationException. Only after both
                // checks pass is the array read.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// A subscriber should test e.Error or e.Cancelled before touching e.Result, because Result
    /// throws in either case.
    /// </summary>
    public delegate void getUserWeChatnoCompletedEventHandler(object sender, getUserWeChatnoCompletedEventArgs e);

    public partial class getUserWeChatnoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Internal, so only code in this assembly can build one. The exception, cancelled and
        /// userState values go to the base class, which exposes them as Error, Cancelled and
        /// UserState.
        /// </summary>
        internal getUserWeChatnoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getCardInfo's completion hands its reply to subscribers through these args once the call has
    /// ended.
    /// </summary>
    public delegate void getCardInfoCompletedEventHandler(object sender, getCardInfoCompletedEventArgs e);

    public partial class getCardInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getCardInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Every read of Result repeats the check below, so a failed call throws on each access,
        /// not only the first.
        /// </summary>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Slot 0 is the whole reply; nothing here ever looks at a later slot.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The userState given when the call began returns as e.UserState. That lets a handler tell
    /// apart several getSelfLoglist calls that are in flight together.
    /// </summary>
    public delegate void getSelfLoglistCompletedEventHandler(object sender, getSelfLoglistCompletedEventArgs e);

    public partial class getSelfLoglistCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getSelfLoglistCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // The array is stored as handed in. A null array is accepted here and only fails
            // later, with NullReferenceException, when Result is read.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Event arguments for getcredFilesList come next; this handler type pairs the sender with
    /// them.
    /// </summary>
    public delegate void getcredFilesListCompletedEventHandler(object sender, getcredFilesListCompletedEventArgs e);

    public partial class getcredFilesListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getcredFilesListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // The guard runs first, so a failed or cancelled call throws rather than handing
                // back an absent value.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The delegate for getclientno's completion takes the same two parameters as all the others
    /// here.
    /// </summary>
    public delegate void getclientnoCompletedEventHandler(object sender, getclientnoCompletedEventArgs e);

    public partial class getclientnoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Result only ever reads element 0 of this array.
        /// </summary>
        private object[] results;

        internal getclientnoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A null element yields a null string, so callers cannot tell "server returned
                // null" from "empty reply" without checking Error.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// updateMsrStatus's completion is delivered through this handler type with the reply inside
    /// the args.
    /// </summary>
    public delegate void updateMsrStatusCompletedEventHandler(object sender, updateMsrStatusCompletedEventArgs e);

    public partial class updateMsrStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal updateMsrStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Keeps the reference only; the error and cancel state live in the base class, not in
            // this field.
            this.results = results;
        }

        public string Result {
            get {
                // Order matters: moving the array read above this line would let a failed call
                // surface as a cast or index error instead of the real one.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to updateSonFlow's completion use this signature.
    /// </summary>
    public delegate void updateSonFlowCompletedEventHandler(object sender, updateSonFlowCompletedEventArgs e);

    public partial class updateSonFlowCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The base constructor records the outcome first; this body then keeps the reply values
        /// for Result.
        /// </summary>
        internal updateSonFlowCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Casting null succeeds here, so a null reply never throws from this line.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The DeleteBuildList completion handler receives the sender and these args.
    /// </summary>
    public delegate void DeleteBuildListCompletedEventHandler(object sender, DeleteBuildListCompletedEventArgs e);

    public partial class DeleteBuildListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Either null or an array whose first element is the reply; no other layout is read.
        /// </summary>
        private object[] results;

        internal DeleteBuildListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Throws TargetInvocationException when the call failed, with the real failure as
                // its inner exception.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Handlers for getBillnoProces take this sender-and-args pair.
    /// </summary>
    public delegate void getBillnoProcesCompletedEventHandler(object sender, getBillnoProcesCompletedEventArgs e);

    public partial class getBillnoProcesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Being internal, this constructor can't be called by code outside the assembly; the class
        /// only takes values the assembly's own code supplies.
        /// </summary>
        internal getBillnoProcesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A non-string object in slot 0 makes this cast throw InvalidCastException.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Completion of getBillStatus reaches subscribers through this delegate.
    /// </summary>
    public delegate void getBillStatusCompletedEventHandler(object sender, getBillStatusCompletedEventArgs e);

    public partial class getBillStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Shares the reference the constructor received, so the same array is read on every access
        /// to Result.
        /// </summary>
        private object[] results;

        internal getBillStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Cancelled calls throw InvalidOperationException here, before any attempt to read
                // the reply.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getSelfPeramlist's event handler receives these args once the call ends.
    /// </summary>
    public delegate void getSelfPeramlistCompletedEventHandler(object sender, getSelfPeramlistCompletedEventArgs e);

    public partial class getSelfPeramlistCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getSelfPeramlistCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Only the array is stored; the other three arguments have already gone to the base
            // class.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // An empty results array makes this index throw IndexOutOfRangeException.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for GetProjlist; the sender comes first, then the args.
    /// </summary>
    public delegate void GetProjlistCompletedEventHandler(object sender, GetProjlistCompletedEventArgs e);

    public partial class GetProjlistCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Held by reference for the life of these args; Result never replaces or clears it.
        /// </summary>
        private object[] results;

        internal GetProjlistCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // The check is repeated on each read, so catching the exception once does not make
                // later reads succeed.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// addbuilduserData's completion arrives through this signature.
    /// </summary>
    public delegate void addbuilduserDataCompletedEventHandler(object sender, addbuilduserDataCompletedEventArgs e);

    public partial class addbuilduserDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The three base arguments set the outcome that RaiseExceptionIfNecessary will later test.
        /// </summary>
        internal addbuilduserDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Slot 0 alone forms the reply; extra slots, if any, are ignored.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to getProjectUserList use this delegate.
    /// </summary>
    public delegate void getProjectUserListCompletedEventHandler(object sender, getProjectUserListCompletedEventArgs e);

    public partial class getProjectUserListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// A null here is not caught until Result is read, where indexing it throws
        /// NullReferenceException.
        /// </summary>
        private object[] results;

        internal getProjectUserListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // This throws before the cast, so an error always wins over a bad reply value.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// UpdateProjlist's completion handler takes the raising object and these args.
    /// </summary>
    public delegate void UpdateProjlistCompletedEventHandler(object sender, UpdateProjlistCompletedEventArgs e);

    public partial class UpdateProjlistCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Only this assembly can construct these args; UserState on the base class returns the
        /// token given at call time.
        /// </summary>
        internal UpdateProjlistCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // For example, a reply of null yields null, while a boxed number in slot 0 throws
                // InvalidCastException.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Completion of getBillListStopH is delivered with this sender-and-args signature.
    /// </summary>
    public delegate void getBillListStopHCompletedEventHandler(object sender, getBillListStopHCompletedEventArgs e);

    public partial class getBillListStopHCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Result reads this array's first element and nothing more.
        /// </summary>
        private object[] results;

        internal getBillListStopHCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // With both Error and Cancelled set, the error is reported first as
                // TargetInvocationException.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for getWbType's completion.
    /// </summary>
    public delegate void getWbTypeCompletedEventHandler(object sender, getWbTypeCompletedEventArgs e);

    public partial class getWbTypeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The outcome goes to the base class; the array stays here for Result to read later.
        /// </summary>
        internal getWbTypeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A string in slot 0 is returned as the same reference, with no copy made.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getBillStepColumn's completion reaches handlers through this delegate.
    /// </summary>
    public delegate void getBillStepColumnCompletedEventHandler(object sender, getBillStepColumnCompletedEventArgs e);

    public partial class getBillStepColumnCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Not copied on construction: the caller's array and this field are one and the same
        /// object.
        /// </summary>
        private object[] results;

        internal getBillStepColumnCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // A caller that reads Result inside try/catch should expect
                // TargetInvocationException and InvalidOperationException from this line.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Handlers for checkUser receive these args after the call finishes.
    /// </summary>
    public delegate void checkUserCompletedEventHandler(object sender, checkUserCompletedEventArgs e);

    public partial class checkUserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal checkUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Stores whatever array is passed, null included; no validation is done here.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The reply is whatever object sits at index 0, cast to string.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getMeterAllCount's completion uses this signature, even though its reply is delivered as
    /// text.
    /// </summary>
    public delegate void getMeterAllCountCompletedEventHandler(object sender, getMeterAllCountCompletedEventArgs e);

    public partial class getMeterAllCountCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getMeterAllCountCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// The reply arrives as a string; any numeric reading of it is left to the caller.
        /// </summary>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A null reply stays null here, so parsing it downstream must handle that case.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to pldealBills' completion take the sender and these args.
    /// </summary>
    public delegate void pldealBillsCompletedEventHandler(object sender, pldealBillsCompletedEventArgs e);

    public partial class pldealBillsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The constructor keeps the array and leaves error and cancel handling to
        /// AsyncCompletedEventArgs.
        /// </summary>
        internal pldealBillsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Runs before the array read, so a cancelled pldealBills call never yields a
                // value.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// addUserWaterData completion handlers use this delegate shape.
    /// </summary>
    public delegate void addUserWaterDataCompletedEventHandler(object sender, addUserWaterDataCompletedEventArgs e);

    public partial class addUserWaterDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Single source for Result; nothing else in this class reads or writes it.
        /// </summary>
        private object[] results;

        internal addUserWaterDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The cast throws InvalidCastException if the first element is not a string.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Handlers for getCascadeData receive these args.
    /// </summary>
    public delegate void getCascadeDataCompletedEventHandler(object sender, getCascadeDataCompletedEventArgs e);

    public partial class getCascadeDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Internal visibility confines construction to this assembly; the base class stores the
        /// outcome.
        /// </summary>
        internal getCascadeDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Throws when the call errored or was cancelled; otherwise falls through to the
                // read.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The completion delegate for dowloadFile, named as it stands.
    /// </summary>
    public delegate void dowloadFileCompletedEventHandler(object sender, dowloadFileCompletedEventArgs e);

    public partial class dowloadFileCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Reply values as received, kept by reference.
        /// </summary>
        private object[] results;

        internal dowloadFileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The reply comes back as a string, not as bytes.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// DeleteQuotaList's completion reaches subscribers through this handler type.
    /// </summary>
    public delegate void DeleteQuotaListCompletedEventHandler(object sender, DeleteQuotaListCompletedEventArgs e);

    public partial class DeleteQuotaListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The three outcome arguments go to the base class before this body runs.
        /// </summary>
        internal DeleteQuotaListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // A failed delete surfaces here as TargetInvocationException whose InnerException
                // holds the original error.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to getGridInfo use this signature.
    /// </summary>
    public delegate void getGridInfoCompletedEventHandler(object sender, getGridInfoCompletedEventArgs e);

    public partial class getGridInfoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Result depends on this holding at least one element whenever the call succeeded.
        /// </summary>
        private object[] results;

        internal getGridInfoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Index 0 on an empty array throws IndexOutOfRangeException rather than returning
                // null.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getComJsonData's completion handler type.
    /// </summary>
    public delegate void getComJsonDataCompletedEventHandler(object sender, getComJsonDataCompletedEventArgs e);

    public partial class getComJsonDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getComJsonDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // The body only keeps the reply array; Error and Cancelled come from the base class.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The reply is handed on as raw text; nothing here parses it.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Handlers for DeleteLoglist get the sender and these args.
    /// </summary>
    public delegate void DeleteLoglistCompletedEventHandler(object sender, DeleteLoglistCompletedEventArgs e);

    public partial class DeleteLoglistCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// The same array object is read on every access to Result.
        /// </summary>
        private object[] results;

        internal DeleteLoglistCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // A cancelled call throws InvalidOperationException here instead of returning.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getSelfVerifList's completion is delivered with this pair of parameters.
    /// </summary>
    public delegate void getSelfVerifListCompletedEventHandler(object sender, getSelfVerifListCompletedEventArgs e);

    public partial class getSelfVerifListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Only code in this assembly can create these args, filling in the outcome and reply
        /// together.
        /// </summary>
        internal getSelfVerifListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Null passes through the cast; any other non-string type throws.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to setWorkFlowService's completion use this delegate.
    /// </summary>
    public delegate void setWorkFlowServiceCompletedEventHandler(object sender, setWorkFlowServiceCompletedEventArgs e);

    public partial class setWorkFlowServiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Read only through Result and never changed after construction.
        /// </summary>
        private object[] results;

        internal setWorkFlowServiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // A failure raised by setWorkFlowService appears here, wrapped, the first time
                // Result is read.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// spdealBills completion handlers take this sender-and-args signature.
    /// </summary>
    public delegate void spdealBillsCompletedEventHandler(object sender, spdealBillsCompletedEventArgs e);

    public partial class spdealBillsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal spdealBillsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Stores the reference given; a later change to that array by its owner would change
            // Result.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The first element is the only reply value spdealBills hands back.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for getFlowcode's completion.
    /// </summary>
    public delegate void getFlowcodeCompletedEventHandler(object sender, getFlowcodeCompletedEventArgs e);

    public partial class getFlowcodeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Meant to hold the reply, with the reply value at index 0.
        /// </summary>
        private object[] results;

        internal getFlowcodeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Error takes precedence over Cancelled when both are set.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// stopProject's completion reaches subscribers through this delegate.
    /// </summary>
    public delegate void stopProjectCompletedEventHandler(object sender, stopProjectCompletedEventArgs e);

    public partial class stopProjectCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The base class keeps the token, so UserState on these args matches what the caller
        /// passed in.
        /// </summary>
        internal stopProjectCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A null reply from stopProject comes back as a null string, not as an exception.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Handlers for cancelProject use this signature. Its Cancelled flag refers to the call itself,
    /// not to the operation's name.
    /// </summary>
    public delegate void cancelProjectCompletedEventHandler(object sender, cancelProjectCompletedEventArgs e);

    public partial class cancelProjectCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal cancelProjectCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Result throws InvalidOperationException when the call was cancelled, whatever the
        /// operation does on the server.
        /// </summary>
        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Slot 0 is cast to string and returned as is.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getBusMonitorBillist completion handlers take the sender and these args.
    /// </summary>
    public delegate void getBusMonitorBillistCompletedEventHandler(object sender, getBusMonitorBillistCompletedEventArgs e);

    public partial class getBusMonitorBillistCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Kept by reference; empty or null arrays fail only when Result is read.
        /// </summary>
        private object[] results;

        internal getBusMonitorBillistCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // The guard keeps a failed call from being read as an ordinary reply.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// printEInvoice's completion is delivered with this signature.
    /// </summary>
    public delegate void printEInvoiceCompletedEventHandler(object sender, printEInvoiceCompletedEventArgs e);

    public partial class printEInvoiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Construction is internal; the outcome goes to the base class and the reply is kept here.
        /// </summary>
        internal printEInvoiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The reply arrives as a string; a non-string payload throws InvalidCastException.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to addSurveyData use this handler type.
    /// </summary>
    public delegate void addSurveyDataCompletedEventHandler(object sender, addSurveyDataCompletedEventArgs e);

    public partial class addSurveyDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// The only state this class adds to its base.
        /// </summary>
        private object[] results;

        internal addSurveyDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Throws TargetInvocationException or InvalidOperationException; otherwise the
                // reply is read below.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getMeetingUser's completion handler receives these args.
    /// </summary>
    public delegate void getMeetingUserCompletedEventHandler(object sender, getMeetingUserCompletedEventArgs e);

    public partial class getMeetingUserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getMeetingUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Keeps the caller's array without copying it.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A reply of null comes back as null; an empty array throws
                // IndexOutOfRangeException.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Handlers for setDeptNoService take this pair of parameters.
    /// </summary>
    public delegate void setDeptNoServiceCompletedEventHandler(object sender, setDeptNoServiceCompletedEventArgs e);

    public partial class setDeptNoServiceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Result reads only index 0 of this field.
        /// </summary>
        private object[] results;

        internal setDeptNoServiceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Each access re-tests Error and Cancelled, so the result is never cached past a
                // failure.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getDeptUser's completion is delivered through this delegate.
    /// </summary>
    public delegate void getDeptUserCompletedEventHandler(object sender, getDeptUserCompletedEventArgs e);

    public partial class getDeptUserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Outcome first to the base class, then the reply is stored here.
        /// </summary>
        internal getDeptUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Index 0 holds the whole reply, cast to string.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to getNextUserByStepName use this signature.
    /// </summary>
    public delegate void getNextUserByStepNameCompletedEventHandler(object sender, getNextUserByStepNameCompletedEventArgs e);

    public partial class getNextUserByStepNameCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Set once by the constructor and only read afterwards.
        /// </summary>
        private object[] results;

        internal getNextUserByStepNameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // A failed getNextUserByStepName call throws here with the original error as the
                // inner exception.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getBillnoByWorkno completion handlers receive the sender and these args.
    /// </summary>
    public delegate void getBillnoByWorknoCompletedEventHandler(object sender, getBillnoByWorknoCompletedEventArgs e);

    public partial class getBillnoByWorknoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Internal, so the args can be built only by code in this assembly.
        /// </summary>
        internal getBillnoByWorknoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Null stays null through the cast; a non-string value throws
                // InvalidCastException.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for uploadsqlFile's completion.
    /// </summary>
    public delegate void uploadsqlFileCompletedEventHandler(object sender, uploadsqlFileCompletedEventArgs e);

    public partial class uploadsqlFileCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Holds the reply values by reference; nothing here validates their count or type.
        /// </summary>
        private object[] results;

        internal uploadsqlFileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // A cancelled upload throws InvalidOperationException before any reply is read.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getMeternoallocation's completion reaches subscribers through this delegate.
    /// </summary>
    public delegate void getMeternoallocationCompletedEventHandler(object sender, getMeternoallocationCompletedEventArgs e);

    public partial class getMeternoallocationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getMeternoallocationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // The reply array is stored as given, null allowed.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Only the first element is returned; the array itself is never exposed.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Handlers for getDossierType use this signature.
    /// </summary>
    public delegate void getDossierTypeCompletedEventHandler(object sender, getDossierTypeCompletedEventArgs e);

    public partial class getDossierTypeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The base class keeps exception, cancelled and userState; this class keeps only the
        /// array.
        /// </summary>
        internal getDossierTypeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // The check comes before the read, so callers never get a value from a failed
                // call.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getSelfBuildTask completion handlers take this sender-and-args pair.
    /// </summary>
    public delegate void getSelfBuildTaskCompletedEventHandler(object sender, getSelfBuildTaskCompletedEventArgs e);

    public partial class getSelfBuildTaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Result's only data source.
        /// </summary>
        private object[] results;

        internal getSelfBuildTaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // An empty array here throws IndexOutOfRangeException rather than yielding null.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to getProjectPic's completion use this delegate.
    /// </summary>
    public delegate void getProjectPicCompletedEventHandler(object sender, getProjectPicCompletedEventArgs e);

    public partial class getProjectPicCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getProjectPicCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Keeps the reference, so the same array object backs every Result read.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The reply is typed as a string here; any picture data must already be text.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getBusFinishBillist's completion is delivered with this signature.
    /// </summary>
    public delegate void getBusFinishBillistCompletedEventHandler(object sender, getBusFinishBillistCompletedEventArgs e);

    public partial class getBusFinishBillistCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Expected to hold the reply at index 0.
        /// </summary>
        private object[] results;

        internal getBusFinishBillistCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Throws if the call failed or was cancelled; a successful call passes straight
                // through.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for updateProjectDatase, named as it stands.
    /// </summary>
    public delegate void updateProjectDataseCompletedEventHandler(object sender, updateProjectDataseCompletedEventArgs e);

    public partial class updateProjectDataseCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The outcome goes to the base class and the reply array stays here.
        /// </summary>
        internal updateProjectDataseCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Casting a null element yields null without throwing.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// operation's completion handler takes the sender and these args.
    /// </summary>
    public delegate void operationCompletedEventHandler(object sender, operationCompletedEventArgs e);

    public partial class operationCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Read only by Result below.
        /// </summary>
        private object[] results;

        internal operationCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Error is reported as TargetInvocationException and cancellation as
                // InvalidOperationException.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to checkSubmitFlow use this signature.
    /// </summary>
    public delegate void checkSubmitFlowCompletedEventHandler(object sender, checkSubmitFlowCompletedEventArgs e);

    public partial class checkSubmitFlowCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Internal constructor: only this assembly supplies the reply and outcome.
        /// </summary>
        internal checkSubmitFlowCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The single string reply is taken from slot 0.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getBillStatusdat's completion reaches handlers through this delegate.
    /// </summary>
    public delegate void getBillStatusdatCompletedEventHandler(object sender, getBillStatusdatCompletedEventArgs e);

    public partial class getBillStatusdatCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// The array reference is stored without being copied.
        /// </summary>
        private object[] results;

        internal getBillStatusdatCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Re-run on every read, so repeated access to a failed result keeps throwing.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Handlers for getProjectDetail take this pair of parameters.
    /// </summary>
    public delegate void getProjectDetailCompletedEventHandler(object sender, getProjectDetailCompletedEventArgs e);

    public partial class getProjectDetailCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getProjectDetailCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Null is accepted here and fails only when Result indexes it.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A non-string first element throws InvalidCastException.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getNextAppuserByStepName completion handlers use this delegate.
    /// </summary>
    public delegate void getNextAppuserByStepNameCompletedEventHandler(object sender, getNextAppuserByStepNameCompletedEventArgs e);

    public partial class getNextAppuserByStepNameCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Holds the reply values; only index 0 is used.
        /// </summary>
        private object[] results;

        internal getNextAppuserByStepNameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Guards the read below against failed and cancelled calls.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to getFlowStepByFlowCode's completion use this signature.
    /// </summary>
    public delegate void getFlowStepByFlowCodeCompletedEventHandler(object sender, getFlowStepByFlowCodeCompletedEventArgs e);

    public partial class getFlowStepByFlowCodeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The base class stores the outcome, and the body keeps the reply.
        /// </summary>
        internal getFlowStepByFlowCodeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Returns the first element as a string; null passes through.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for getSelfUserCardno.
    /// </summary>
    public delegate void getSelfUserCardnoCompletedEventHandler(object sender, getSelfUserCardnoCompletedEventArgs e);

    public partial class getSelfUserCardnoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Kept by reference for as long as these args live.
        /// </summary>
        private object[] results;

        internal getSelfUserCardnoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Throws before any data is touched when the call did not succeed.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// peopleChangeDealBill's completion reaches subscribers through this delegate.
    /// </summary>
    public delegate void peopleChangeDealBillCompletedEventHandler(object sender, peopleChangeDealBillCompletedEventArgs e);

    public partial class peopleChangeDealBillCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Only code in this assembly builds these args; UserState carries the token from call
        /// time.
        /// </summary>
        internal peopleChangeDealBillCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // An empty array throws IndexOutOfRangeException; a null element yields null.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Handlers for getStopHis take the sender and these args.
    /// </summary>
    public delegate void getStopHisCompletedEventHandler(object sender, getStopHisCompletedEventArgs e);

    public partial class getStopHisCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Result's sole source of data.
        /// </summary>
        private object[] results;

        internal getStopHisCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Cancelled calls throw InvalidOperationException here.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getFeeinfos completion handlers use this signature.
    /// </summary>
    public delegate void getFeeinfosCompletedEventHandler(object sender, getFeeinfosCompletedEventArgs e);

    public partial class getFeeinfosCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getFeeinfosCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Stores the caller's array as is.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The fee data comes back as a single string, cast from slot 0.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to getDossiername's completion use this delegate.
    /// </summary>
    public delegate void getDossiernameCompletedEventHandler(object sender, getDossiernameCompletedEventArgs e);

    public partial class getDossiernameCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Expected to hold one reply element.
        /// </summary>
        private object[] results;

        internal getDossiernameCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // The original error is reachable only as the InnerException of what this throws.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// saveFormQuotaprice's completion is delivered with this signature.
    /// </summary>
    public delegate void saveFormQuotapriceCompletedEventHandler(object sender, saveFormQuotapriceCompletedEventArgs e);

    public partial class saveFormQuotapriceCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The outcome goes to the base class and the array stays here.
        /// </summary>
        internal saveFormQuotapriceCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Null in slot 0 returns null; a wrong type throws InvalidCastException.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for getBusApproveBillist.
    /// </summary>
    public delegate void getBusApproveBillistCompletedEventHandler(object sender, getBusApproveBillistCompletedEventArgs e);

    public partial class getBusApproveBillistCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Kept by reference; Result never modifies it.
        /// </summary>
        private object[] results;

        internal getBusApproveBillistCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Error wins over Cancelled when both are set.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getMeterByNo completion handlers take this pair of parameters.
    /// </summary>
    public delegate void getMeterByNoCompletedEventHandler(object sender, getMeterByNoCompletedEventArgs e);

    public partial class getMeterByNoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getMeterByNoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // A null array is stored without complaint and only fails when Result is read.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The reply is whatever text sits at index 0.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to upAppcid use this delegate, named as it stands.
    /// </summary>
    public delegate void upAppcidCompletedEventHandler(object sender, upAppcidCompletedEventArgs e);

    public partial class upAppcidCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Internal constructor; the base class keeps the outcome for the guard in Result.
        /// </summary>
        internal upAppcidCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // A failed call throws here on every read of Result.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getFlowStepList's completion reaches handlers through this signature.
    /// </summary>
    public delegate void getFlowStepListCompletedEventHandler(object sender, getFlowStepListCompletedEventArgs e);

    public partial class getFlowStepListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Only element 0 is read from this field.
        /// </summary>
        private object[] results;

        internal getFlowStepListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The list arrives as one string, not as a collection.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for appUpliadFiles, named as it stands.
    /// </summary>
    public delegate void appUpliadFilesCompletedEventHandler(object sender, appUpliadFilesCompletedEventArgs e);

    public partial class appUpliadFilesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal appUpliadFilesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Keeps the reference without copying it.
            this.results = results;
        }

        public string Result {
            get {
                // A cancelled upload throws InvalidOperationException here.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getFlowBillSendContentDataByAll completion handlers use this delegate.
    /// </summary>
    public delegate void getFlowBillSendContentDataByAllCompletedEventHandler(object sender, getFlowBillSendContentDataByAllCompletedEventArgs e);

    public partial class getFlowBillSendContentDataByAllCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Outcome arguments go to the base class; only the reply stays here.
        /// </summary>
        internal getFlowBillSendContentDataByAllCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Slot 0 is cast to string; a null element yields null.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to getProjUsernoList use this signature.
    /// </summary>
    public delegate void getProjUsernoListCompletedEventHandler(object sender, getProjUsernoListCompletedEventArgs e);

    public partial class getProjUsernoListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Result's only backing data.
        /// </summary>
        private object[] results;

        internal getProjUsernoListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Throws TargetInvocationException wrapping the failure when Error is set.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getNoassignTask's completion is delivered through this delegate.
    /// </summary>
    public delegate void getNoassignTaskCompletedEventHandler(object sender, getNoassignTaskCompletedEventArgs e);

    public partial class getNoassignTaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getNoassignTaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Stores whatever array is passed, null included.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // An empty array throws IndexOutOfRangeException here.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for GenerateImage's completion.
    /// </summary>
    public delegate void GenerateImageCompletedEventHandler(object sender, GenerateImageCompletedEventArgs e);

    public partial class GenerateImageCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Reply values held by reference.
        /// </summary>
        private object[] results;

        internal GenerateImageCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The image reply is typed as a string, so any image data arrives as text.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getSelfQuotaTask completion handlers take the sender and these args.
    /// </summary>
    public delegate void getSelfQuotaTaskCompletedEventHandler(object sender, getSelfQuotaTaskCompletedEventArgs e);

    public partial class getSelfQuotaTaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Internal, so only this assembly creates these args.
        /// </summary>
        internal getSelfQuotaTaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // The guard precedes the read, so an error is never hidden behind a cast failure.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to getBusFinishBillistts use this delegate.
    /// </summary>
    public delegate void getBusFinishBillisttsCompletedEventHandler(object sender, getBusFinishBillisttsCompletedEventArgs e);

    public partial class getBusFinishBillisttsCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Expected to hold the reply at index 0.
        /// </summary>
        private object[] results;

        internal getBusFinishBillisttsCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Null passes through the cast; a non-string value throws.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getSelfUserApCount's completion reaches handlers through this signature.
    /// </summary>
    public delegate void getSelfUserApCountCompletedEventHandler(object sender, getSelfUserApCountCompletedEventArgs e);

    public partial class getSelfUserApCountCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getSelfUserApCountCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Keeps the array and leaves the outcome to the base class.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The count arrives as a string; any numeric reading of it is up to the caller.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for DeletePeramlist.
    /// </summary>
    public delegate void DeletePeramlistCompletedEventHandler(object sender, DeletePeramlistCompletedEventArgs e);

    public partial class DeletePeramlistCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Read only by Result.
        /// </summary>
        private object[] results;

        internal DeletePeramlistCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // A failed delete throws here, wrapped in TargetInvocationException.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getUpFile completion handlers use this signature.
    /// </summary>
    public delegate void getUpFileCompletedEventHandler(object sender, getUpFileCompletedEventArgs e);

    public partial class getUpFileCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getUpFileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // The reference is stored as given.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Slot 0 cast to string is the whole reply.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to getAttFilesList use this delegate.
    /// </summary>
    public delegate void getAttFilesListCompletedEventHandler(object sender, getAttFilesListCompletedEventArgs e);

    public partial class getAttFilesListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Null is allowed here but throws NullReferenceException when Result reads it.
        /// </summary>
        private object[] results;

        internal getAttFilesListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Cancelled calls throw InvalidOperationException before the read.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getUserByNo's completion is delivered with this signature.
    /// </summary>
    public delegate void getUserByNoCompletedEventHandler(object sender, getUserByNoCompletedEventArgs e);

    public partial class getUserByNoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Only code in this assembly can construct these args.
        /// </summary>
        internal getUserByNoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A null reply yields null; a wrong type throws InvalidCastException.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for getDataDictionary.
    /// </summary>
    public delegate void getDataDictionaryCompletedEventHandler(object sender, getDataDictionaryCompletedEventArgs e);

    public partial class getDataDictionaryCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Result's only data source, set once.
        /// </summary>
        private object[] results;

        internal getDataDictionaryCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Re-checked on every read of Result.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getWeChatChange completion handlers take the sender and these args.
    /// </summary>
    public delegate void getWeChatChangeCompletedEventHandler(object sender, getWeChatChangeCompletedEventArgs e);

    public partial class getWeChatChangeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getWeChatChangeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Stores the caller's array without copying.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The first element is the reply.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to getMeternoOutput use this delegate.
    /// </summary>
    public delegate void getMeternoOutputCompletedEventHandler(object sender, getMeternoOutputCompletedEventArgs e);

    public partial class getMeternoOutputCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The base class keeps the outcome; the body keeps the reply.
        /// </summary>
        internal getMeternoOutputCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Throws when the call failed or was cancelled.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getSonWorkNo's completion reaches handlers through this signature.
    /// </summary>
    public delegate void getSonWorkNoCompletedEventHandler(object sender, getSonWorkNoCompletedEventArgs e);

    public partial class getSonWorkNoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Held by reference.
        /// </summary>
        private object[] results;

        internal getSonWorkNoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // An empty array throws IndexOutOfRangeException; a null element yields null.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for getGridList.
    /// </summary>
    public delegate void getGridListCompletedEventHandler(object sender, getGridListCompletedEventArgs e);

    public partial class getGridListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Internal constructor; construction is confined to this assembly.
        /// </summary>
        internal getGridListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Error is reported before Cancelled when both are set.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// addVerifData completion handlers use this delegate.
    /// </summary>
    public delegate void addVerifDataCompletedEventHandler(object sender, addVerifDataCompletedEventArgs e);

    public partial class addVerifDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Only index 0 is read.
        /// </summary>
        private object[] results;

        internal addVerifDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Casts the first element; a non-string value throws InvalidCastException.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to getFlowBillSendContentDataByBillno use this signature.
    /// </summary>
    public delegate void getFlowBillSendContentDataByBillnoCompletedEventHandler(object sender, getFlowBillSendContentDataByBillnoCompletedEventArgs e);

    public partial class getFlowBillSendContentDataByBillnoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getFlowBillSendContentDataByBillnoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Keeps the array as handed in.
            this.results = results;
        }

        public string Result {
            get {
                // A failed call throws TargetInvocationException with the cause as its inner
                // exception.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getFlowBillSendContentDataByCID's completion is delivered through this delegate.
    /// </summary>
    public delegate void getFlowBillSendContentDataByCIDCompletedEventHandler(object sender, getFlowBillSendContentDataByCIDCompletedEventArgs e);

    public partial class getFlowBillSendContentDataByCIDCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The outcome goes to the base class first.
        /// </summary>
        internal getFlowBillSendContentDataByCIDCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Null passes through; the reply is returned as the same string reference.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for saveDelayed.
    /// </summary>
    public delegate void saveDelayedCompletedEventHandler(object sender, saveDelayedCompletedEventArgs e);

    public partial class saveDelayedCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Stored once, read by Result.
        /// </summary>
        private object[] results;

        internal saveDelayedCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Cancellation throws InvalidOperationException here.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getSelfUserTaskCount completion handlers take this pair of parameters.
    /// </summary>
    public delegate void getSelfUserTaskCountCompletedEventHandler(object sender, getSelfUserTaskCountCompletedEventArgs e);

    public partial class getSelfUserTaskCountCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getSelfUserTaskCountCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // A null array is kept and fails only when Result is read.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The count comes back as text in slot 0.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to delAttachFile use this delegate.
    /// </summary>
    public delegate void delAttachFileCompletedEventHandler(object sender, delAttachFileCompletedEventArgs e);

    public partial class delAttachFileCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Only this assembly can build these args.
        /// </summary>
        internal delAttachFileCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // A failed delete throws here rather than returning a value.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// peopleChangeSubmit's completion reaches handlers through this signature.
    /// </summary>
    public delegate void peopleChangeSubmitCompletedEventHandler(object sender, peopleChangeSubmitCompletedEventArgs e);

    public partial class peopleChangeSubmitCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Held by reference.
        /// </summary>
        private object[] results;

        internal peopleChangeSubmitCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Index 0 cast to string; an empty array throws.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for getPrintProSJ, named as it stands.
    /// </summary>
    public delegate void getPrintProSJCompletedEventHandler(object sender, getPrintProSJCompletedEventArgs e);

    public partial class getPrintProSJCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal getPrintProSJCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Stores the reply array without copying it.
            this.results = results;
        }

        public string Result {
            get {
                // Throws when Error or Cancelled is set; the error is reported first.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// updateBillMsrStatus completion handlers use this signature.
    /// </summary>
    public delegate void updateBillMsrStatusCompletedEventHandler(object sender, updateBillMsrStatusCompletedEventArgs e);

    public partial class updateBillMsrStatusCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The outcome goes to the base class; the reply stays in the field.
        /// </summary>
        internal updateBillMsrStatusCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A null reply returns null; a non-string value throws InvalidCastException.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Completion args for submit, whose synchronous form sits at the top of this file. The event
    /// route carries the same single nullable string.
    /// </summary>
    public delegate void submitCompletedEventHandler(object sender, submitCompletedEventArgs e);

    public partial class submitCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal submitCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Keeps the reply array that holds submit's return element at index 0.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Mirrors the synchronous submit: slot 0 cast to string, with null allowed.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to getStatistic use this delegate.
    /// </summary>
    public delegate void getStatisticCompletedEventHandler(object sender, getStatisticCompletedEventArgs e);

    public partial class getStatisticCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Only element 0 is read.
        /// </summary>
        private object[] results;

        internal getStatisticCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // A failed call throws here on every read.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// addBuildLogData's completion is delivered through this signature.
    /// </summary>
    public delegate void addBuildLogDataCompletedEventHandler(object sender, addBuildLogDataCompletedEventArgs e);

    public partial class addBuildLogDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Internal constructor confined to this assembly.
        /// </summary>
        internal addBuildLogDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Null passes through; a wrong type throws InvalidCastException.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for getWeChatUser.
    /// </summary>
    public delegate void getWeChatUserCompletedEventHandler(object sender, getWeChatUserCompletedEventArgs e);

    public partial class getWeChatUserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The array reference is stored without a copy.
        /// </summary>
        internal getWeChatUserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Cancelled calls throw InvalidOperationException before the read.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// GetCheckUpdata completion handlers take the sender and these args.
    /// </summary>
    public delegate void GetCheckUpdataCompletedEventHandler(object sender, GetCheckUpdataCompletedEventArgs e);

    public partial class GetCheckUpdataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Result's sole data source.
        /// </summary>
        private object[] results;

        internal GetCheckUpdataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The first element is returned as a string.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to getWorkNo use this delegate.
    /// </summary>
    public delegate void getWorkNoCompletedEventHandler(object sender, getWorkNoCompletedEventArgs e);

    public partial class getWorkNoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The outcome goes to the base class and the reply to the field.
        /// </summary>
        internal getWorkNoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // The guard runs before the read on every access.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// chargeWorkFee's completion reaches handlers through this signature.
    /// </summary>
    public delegate void chargeWorkFeeCompletedEventHandler(object sender, chargeWorkFeeCompletedEventArgs e);

    public partial class chargeWorkFeeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal chargeWorkFeeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Kept as passed, null included.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // An empty array throws IndexOutOfRangeException; a null element yields null.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for addCardByOldcard.
    /// </summary>
    public delegate void addCardByOldcardCompletedEventHandler(object sender, addCardByOldcardCompletedEventArgs e);

    public partial class addCardByOldcardCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Only this assembly can construct these args.
        /// </summary>
        internal addCardByOldcardCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Throws TargetInvocationException wrapping any failure of the call.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// saveFlowFiles completion handlers use this signature.
    /// </summary>
    public delegate void saveFlowFilesCompletedEventHandler(object sender, saveFlowFilesCompletedEventArgs e);

    public partial class saveFlowFilesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Held by reference; only index 0 matters.
        /// </summary>
        private object[] results;

        internal saveFlowFilesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The reply is the string at slot 0.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to addAssignuser use this delegate.
    /// </summary>
    public delegate void addAssignuserCompletedEventHandler(object sender, addAssignuserCompletedEventArgs e);

    public partial class addAssignuserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal addAssignuserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // Stores the array without checking it.
            this.results = results;
        }

        public string Result {
            get {
                // Cancellation throws InvalidOperationException here.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getSelfUserTaskap's completion is delivered with this signature.
    /// </summary>
    public delegate void getSelfUserTaskapCompletedEventHandler(object sender, getSelfUserTaskapCompletedEventArgs e);

    public partial class getSelfUserTaskapCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Internal; the outcome goes to the base class.
        /// </summary>
        internal getSelfUserTaskapCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A non-string first element throws InvalidCastException.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for DeleteCheckdata.
    /// </summary>
    public delegate void DeleteCheckdataCompletedEventHandler(object sender, DeleteCheckdataCompletedEventArgs e);

    public partial class DeleteCheckdataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Read only by Result.
        /// </summary>
        private object[] results;

        internal DeleteCheckdataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // A failed delete throws here on each read.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// updateProjectData completion handlers take this pair of parameters.
    /// </summary>
    public delegate void updateProjectDataCompletedEventHandler(object sender, updateProjectDataCompletedEventArgs e);

    public partial class updateProjectDataCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal updateProjectDataCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            // The reference is kept as given.
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Null passes through the cast unchanged.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to getSelfUserTask use this delegate.
    /// </summary>
    public delegate void getSelfUserTaskCompletedEventHandler(object sender, getSelfUserTaskCompletedEventArgs e);

    public partial class getSelfUserTaskCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Outcome to the base class; reply kept here.
        /// </summary>
        internal getSelfUserTaskCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Error is reported ahead of Cancelled.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getMethodValByBillno's handler is the one whose Result is a string array rather than a
    /// single string.
    /// </summary>
    public delegate void getMethodValByBillnoCompletedEventHandler(object sender, getMethodValByBillnoCompletedEventArgs e);

    public partial class getMethodValByBillnoCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Same storage as the other args: the array whose slot 0 holds the reply, here itself an
        /// array.
        /// </summary>
        internal getMethodValByBillnoCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        /// <summary>
        /// Unlike every other Result in this namespace, this one is string[]. A caller switching
        /// operations must change its handling.
        /// </summary>
        public string[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A null element yields a null array, not an empty one, so test for null before
                // reading Length. A lone string in slot 0 throws InvalidCastException.
                return ((string[])(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for getProjectList.
    /// </summary>
    public delegate void getProjectListCompletedEventHandler(object sender, getProjectListCompletedEventArgs e);

    public partial class getProjectListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Held by reference; Result reads index 0.
        /// </summary>
        private object[] results;

        internal getProjectListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // The list comes back as one string.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getBusFinishBillistap completion handlers use this signature.
    /// </summary>
    public delegate void getBusFinishBillistapCompletedEventHandler(object sender, getBusFinishBillistapCompletedEventArgs e);

    public partial class getBusFinishBillistapCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Internal constructor; only this assembly builds these args.
        /// </summary>
        internal getBusFinishBillistapCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // Throws before the read if the call failed or was cancelled.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// Subscribers to dealBill use this delegate.
    /// </summary>
    public delegate void dealBillCompletedEventHandler(object sender, dealBillCompletedEventArgs e);

    public partial class dealBillCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// Stores the reply array without copying it.
        /// </summary>
        internal dealBillCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // A null reply yields null; an empty array throws IndexOutOfRangeException.
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// getDealuser's completion reaches handlers through this signature.
    /// </summary>
    public delegate void getDealuserCompletedEventHandler(object sender, getDealuserCompletedEventArgs e);

    public partial class getDealuserCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// Result's only data.
        /// </summary>
        private object[] results;

        internal getDealuserCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                // A failure appears here as TargetInvocationException with the cause inside.
                this.RaiseExceptionIfNecessary();
                return ((string)(this.results[0]));
            }
        }
    }

    /// <summary>
    /// The handler type for getProjectFinishList.
    /// </summary>
    public delegate void getProjectFinishListCompletedEventHandler(object sender, getProjectFinishListCompletedEventArgs e);

    public partial class getProjectFinishListCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        /// <summary>
        /// The outcome goes to the base class; the reply stays in the field.
        /// </summary>
        internal getProjectFinishListCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Returns slot 0 as a string; a non-string value throws InvalidCastException.
                return ((string)(this.results[0]));
            }
        }
    }
}
