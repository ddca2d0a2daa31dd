namespace 脑筋急转弯.XWcfSvc {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class Service1Client : System.ServiceModel.ClientBase<脑筋急转弯.XWcfSvc.IService1>, 脑筋急转弯.XWcfSvc.IService1 {
        
        private BeginOperationDelegate onBeginGetBest10BestTimeOverallDelegate;
        
        private EndOperationDelegate onEndGetBest10BestTimeOverallDelegate;
        
        private System.Threading.SendOrPostCallback onGetBest10BestTimeOverallCompletedDelegate;
        
        private BeginOperationDelegate onBeginGetBest10BestTimeOverallLastWeekDelegate;
        
        private EndOperationDelegate onEndGetBest10BestTimeOverallLastWeekDelegate;
        
        private System.Threading.SendOrPostCallback onGetBest10BestTimeOverallLastWeekCompletedDelegate;
        
        private BeginOperationDelegate onBeginCheckNewScoreAddIfBestDelegate;
        
        private EndOperationDelegate onEndCheckNewScoreAddIfBestDelegate;
        
        private System.Threading.SendOrPostCallback onCheckNewScoreAddIfBestCompletedDelegate;
        
        private BeginOperationDelegate onBeginCheckNewScoreDelegate;
        
        private EndOperationDelegate onEndCheckNewScoreDelegate;
        
        private System.Threading.SendOrPostCallback onCheckNewScoreCompletedDelegate;
        
        private BeginOperationDelegate onBeginOpenDelegate;
        
        private EndOperationDelegate onEndOpenDelegate;
        
        private System.Threading.SendOrPostCallback onOpenCompletedDelegate;
        
        private BeginOperationDelegate onBeginCloseDelegate;
        
        private EndOperationDelegate onEndCloseDelegate;
        
        private System.Threading.SendOrPostCallback onCloseCompletedDelegate;

		public event System.EventHandler<GetBest10BestTimeOverallCompletedEventArgs> GetBest10BestTimeOverallCompleted;

		public event System.EventHandler<GetBest10BestTimeOverallLastWeekCompletedEventArgs> GetBest10BestTimeOverallLastWeekCompleted;

		public event System.EventHandler<CheckNewScoreAddIfBestCompletedEventArgs> CheckNewScoreAddIfBestCompleted;

		public event System.EventHandler<CheckNewScoreCompletedEventArgs> CheckNewScoreCompleted;

		public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> OpenCompleted;
        
        public event System.EventHandler<System.ComponentModel.AsyncCompletedEventArgs> CloseCompleted;
        
        public Service1Client() : 
                base(GetDefaultBinding(), GetDefaultEndpointAddress()) {
        }
        
        public Service1Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public System.Net.CookieContainer CookieContainer {
            get {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    return httpCookieContainerManager.CookieContainer;
                }
                else {
                    return null;
                }
            }
            set {
                System.ServiceModel.Channels.IHttpCookieContainerManager httpCookieContainerManager = this.InnerChannel.GetProperty<System.ServiceModel.Channels.IHttpCookieContainerManager>();
                if ((httpCookieContainerManager != null)) {
                    httpCookieContainerManager.CookieContainer = value;
                }
                else {
                    throw new System.InvalidOperationException("Unable to set the CookieContainer. Please make sure the binding contains an HttpC" +
                            "ookieContainerBindingElement.");
                }
            }
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult 脑筋急转弯.XWcfSvc.IService1.BeginGetBest10BestTimeOverall(string appID, string category, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetBest10BestTimeOverall(appID, category, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Collections.ObjectModel.ObservableCollection<脑筋急转弯.XWcfSvc.TimeScore> 脑筋急转弯.XWcfSvc.IService1.EndGetBest10BestTimeOverall(System.IAsyncResult result) {
            return base.Channel.EndGetBest10BestTimeOverall(result);
        }
        
        private System.IAsyncResult OnBeginGetBest10BestTimeOverall(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            string category = ((string)(inValues[1]));
            return ((脑筋急转弯.XWcfSvc.IService1)(this)).BeginGetBest10BestTimeOverall(appID, category, callback, asyncState);
        }
        
        private object[] OnEndGetBest10BestTimeOverall(System.IAsyncResult result) {
            System.Collections.ObjectModel.ObservableCollection<脑筋急转弯.XWcfSvc.TimeScore> retVal = ((脑筋急转弯.XWcfSvc.IService1)(this)).EndGetBest10BestTimeOverall(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetBest10BestTimeOverallCompleted(object state) {
            if ((this.GetBest10BestTimeOverallCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetBest10BestTimeOverallCompleted(this, new GetBest10BestTimeOverallCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetBest10BestTimeOverallAsync(string appID, string category) {
            this.GetBest10BestTimeOverallAsync(appID, category, null);
        }
        
        public void GetBest10BestTimeOverallAsync(string appID, string category, object userState) {
            if ((this.onBeginGetBest10BestTimeOverallDelegate == null)) {
                this.onBeginGetBest10BestTimeOverallDelegate = new BeginOperationDelegate(this.OnBeginGetBest10BestTimeOverall);
            }
            if ((this.onEndGetBest10BestTimeOverallDelegate == null)) {
                this.onEndGetBest10BestTimeOverallDelegate = new EndOperationDelegate(this.OnEndGetBest10BestTimeOverall);
            }
            if ((this.onGetBest10BestTimeOverallCompletedDelegate == null)) {
                this.onGetBest10BestTimeOverallCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetBest10BestTimeOverallCompleted);
            }
            base.InvokeAsync(this.onBeginGetBest10BestTimeOverallDelegate, new object[] {
                        appID,
                        category}, this.onEndGetBest10BestTimeOverallDelegate, this.onGetBest10BestTimeOverallCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult 脑筋急转弯.XWcfSvc.IService1.BeginGetBest10BestTimeOverallLastWeek(string appID, string category, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginGetBest10BestTimeOverallLastWeek(appID, category, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Collections.ObjectModel.ObservableCollection<脑筋急转弯.XWcfSvc.TimeScore> 脑筋急转弯.XWcfSvc.IService1.EndGetBest10BestTimeOverallLastWeek(System.IAsyncResult result) {
            return base.Channel.EndGetBest10BestTimeOverallLastWeek(result);
        }
        
        private System.IAsyncResult OnBeginGetBest10BestTimeOverallLastWeek(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            string category = ((string)(inValues[1]));
            return ((脑筋急转弯.XWcfSvc.IService1)(this)).BeginGetBest10BestTimeOverallLastWeek(appID, category, callback, asyncState);
        }
        
        private object[] OnEndGetBest10BestTimeOverallLastWeek(System.IAsyncResult result) {
            System.Collections.ObjectModel.ObservableCollection<脑筋急转弯.XWcfSvc.TimeScore> retVal = ((脑筋急转弯.XWcfSvc.IService1)(this)).EndGetBest10BestTimeOverallLastWeek(result);
            return new object[] {
                    retVal};
        }
        
        private void OnGetBest10BestTimeOverallLastWeekCompleted(object state) {
            if ((this.GetBest10BestTimeOverallLastWeekCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.GetBest10BestTimeOverallLastWeekCompleted(this, new GetBest10BestTimeOverallLastWeekCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void GetBest10BestTimeOverallLastWeekAsync(string appID, string category) {
            this.GetBest10BestTimeOverallLastWeekAsync(appID, category, null);
        }
        
        public void GetBest10BestTimeOverallLastWeekAsync(string appID, string category, object userState) {
            if ((this.onBeginGetBest10BestTimeOverallLastWeekDelegate == null)) {
                this.onBeginGetBest10BestTimeOverallLastWeekDelegate = new BeginOperationDelegate(this.OnBeginGetBest10BestTimeOverallLastWeek);
            }
            if ((this.onEndGetBest10BestTimeOverallLastWeekDelegate == null)) {
                this.onEndGetBest10BestTimeOverallLastWeekDelegate = new EndOperationDelegate(this.OnEndGetBest10BestTimeOverallLastWeek);
            }
            if ((this.onGetBest10BestTimeOverallLastWeekCompletedDelegate == null)) {
                this.onGetBest10BestTimeOverallLastWeekCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnGetBest10BestTimeOverallLastWeekCompleted);
            }
            base.InvokeAsync(this.onBeginGetBest10BestTimeOverallLastWeekDelegate, new object[] {
                        appID,
                        category}, this.onEndGetBest10BestTimeOverallLastWeekDelegate, this.onGetBest10BestTimeOverallLastWeekCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult 脑筋急转弯.XWcfSvc.IService1.BeginCheckNewScoreAddIfBest(脑筋急转弯.XWcfSvc.TimeScore myScore, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCheckNewScoreAddIfBest(myScore, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        bool 脑筋急转弯.XWcfSvc.IService1.EndCheckNewScoreAddIfBest(System.IAsyncResult result) {
            return base.Channel.EndCheckNewScoreAddIfBest(result);
        }
        
        private System.IAsyncResult OnBeginCheckNewScoreAddIfBest(object[] inValues, System.AsyncCallback callback, object asyncState) {
            脑筋急转弯.XWcfSvc.TimeScore myScore = ((脑筋急转弯.XWcfSvc.TimeScore)(inValues[0]));
            return ((脑筋急转弯.XWcfSvc.IService1)(this)).BeginCheckNewScoreAddIfBest(myScore, callback, asyncState);
        }
        
        private object[] OnEndCheckNewScoreAddIfBest(System.IAsyncResult result) {
            bool retVal = ((脑筋急转弯.XWcfSvc.IService1)(this)).EndCheckNewScoreAddIfBest(result);
            return new object[] {
                    retVal};
        }
        
        private void OnCheckNewScoreAddIfBestCompleted(object state) {
            if ((this.CheckNewScoreAddIfBestCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.CheckNewScoreAddIfBestCompleted(this, new CheckNewScoreAddIfBestCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CheckNewScoreAddIfBestAsync(脑筋急转弯.XWcfSvc.TimeScore myScore) {
            this.CheckNewScoreAddIfBestAsync(myScore, null);
        }
        
        public void CheckNewScoreAddIfBestAsync(脑筋急转弯.XWcfSvc.TimeScore myScore, object userState) {
            if ((this.onBeginCheckNewScoreAddIfBestDelegate == null)) {
                this.onBeginCheckNewScoreAddIfBestDelegate = new BeginOperationDelegate(this.OnBeginCheckNewScoreAddIfBest);
            }
            if ((this.onEndCheckNewScoreAddIfBestDelegate == null)) {
                this.onEndCheckNewScoreAddIfBestDelegate = new EndOperationDelegate(this.OnEndCheckNewScoreAddIfBest);
            }
            if ((this.onCheckNewScoreAddIfBestCompletedDelegate == null)) {
                this.onCheckNewScoreAddIfBestCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCheckNewScoreAddIfBestCompleted);
            }
            base.InvokeAsync(this.onBeginCheckNewScoreAddIfBestDelegate, new object[] {
                        myScore}, this.onEndCheckNewScoreAddIfBestDelegate, this.onCheckNewScoreAddIfBestCompletedDelegate, userState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.IAsyncResult 脑筋急转弯.XWcfSvc.IService1.BeginCheckNewScore(string appID, string category, int score, System.AsyncCallback callback, object asyncState) {
            return base.Channel.BeginCheckNewScore(appID, category, score, callback, asyncState);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        bool 脑筋急转弯.XWcfSvc.IService1.EndCheckNewScore(System.IAsyncResult result) {
            return base.Channel.EndCheckNewScore(result);
        }
        
        private System.IAsyncResult OnBeginCheckNewScore(object[] inValues, System.AsyncCallback callback, object asyncState) {
            string appID = ((string)(inValues[0]));
            string category = ((string)(inValues[1]));
            int score = ((int)(inValues[2]));
            return ((脑筋急转弯.XWcfSvc.IService1)(this)).BeginCheckNewScore(appID, category, score, callback, asyncState);
        }
        
        private object[] OnEndCheckNewScore(System.IAsyncResult result) {
            bool retVal = ((脑筋急转弯.XWcfSvc.IService1)(this)).EndCheckNewScore(result);
            return new object[] {
                    retVal};
        }
        
        private void OnCheckNewScoreCompleted(object state) {
            if ((this.CheckNewScoreCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.CheckNewScoreCompleted(this, new CheckNewScoreCompletedEventArgs(e.Results, e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CheckNewScoreAsync(string appID, string category, int score) {
            this.CheckNewScoreAsync(appID, category, score, null);
        }
        
        public void CheckNewScoreAsync(string appID, string category, int score, object userState) {
            if ((this.onBeginCheckNewScoreDelegate == null)) {
                this.onBeginCheckNewScoreDelegate = new BeginOperationDelegate(this.OnBeginCheckNewScore);
            }
            if ((this.onEndCheckNewScoreDelegate == null)) {
                this.onEndCheckNewScoreDelegate = new EndOperationDelegate(this.OnEndCheckNewScore);
            }
            if ((this.onCheckNewScoreCompletedDelegate == null)) {
                this.onCheckNewScoreCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCheckNewScoreCompleted);
            }
            base.InvokeAsync(this.onBeginCheckNewScoreDelegate, new object[] {
                        appID,
                        category,
                        score}, this.onEndCheckNewScoreDelegate, this.onCheckNewScoreCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginOpen(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(callback, asyncState);
        }
        
        private object[] OnEndOpen(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndOpen(result);
            return null;
        }
        
        private void OnOpenCompleted(object state) {
            if ((this.OpenCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.OpenCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }

		public void OpenAsync() {
            this.OpenAsync(null);
        }

		public void OpenAsync(object userState) {
            if ((this.onBeginOpenDelegate == null)) {
                this.onBeginOpenDelegate = new BeginOperationDelegate(this.OnBeginOpen);
            }
            if ((this.onEndOpenDelegate == null)) {
                this.onEndOpenDelegate = new EndOperationDelegate(this.OnEndOpen);
            }
            if ((this.onOpenCompletedDelegate == null)) {
                this.onOpenCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnOpenCompleted);
            }
            base.InvokeAsync(this.onBeginOpenDelegate, null, this.onEndOpenDelegate, this.onOpenCompletedDelegate, userState);
        }
        
        private System.IAsyncResult OnBeginClose(object[] inValues, System.AsyncCallback callback, object asyncState) {
            return ((System.ServiceModel.ICommunicationObject)(this)).BeginClose(callback, asyncState);
        }
        
        private object[] OnEndClose(System.IAsyncResult result) {
            ((System.ServiceModel.ICommunicationObject)(this)).EndClose(result);
            return null;
        }
        
        private void OnCloseCompleted(object state) {
            if ((this.CloseCompleted != null)) {
                InvokeAsyncCompletedEventArgs e = ((InvokeAsyncCompletedEventArgs)(state));
                this.CloseCompleted(this, new System.ComponentModel.AsyncCompletedEventArgs(e.Error, e.Cancelled, e.UserState));
            }
        }
        
        public void CloseAsync() {
            this.CloseAsync(null);
        }
        
        public void CloseAsync(object userState) {
            if ((this.onBeginCloseDelegate == null)) {
                this.onBeginCloseDelegate = new BeginOperationDelegate(this.OnBeginClose);
            }
            if ((this.onEndCloseDelegate == null)) {
                this.onEndCloseDelegate = new EndOperationDelegate(this.OnEndClose);
            }
            if ((this.onCloseCompletedDelegate == null)) {
                this.onCloseCompletedDelegate = new System.Threading.SendOrPostCallback(this.OnCloseCompleted);
            }
            base.InvokeAsync(this.onBeginCloseDelegate, null, this.onEndCloseDelegate, this.onCloseCompletedDelegate, userState);
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            return new System.ServiceModel.BasicHttpBinding() { MaxReceivedMessageSize = 2147483647 };
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            using (System.IO.Stream config = System.Windows.Application.GetResourceStream(new System.Uri("ServiceReferences.ClientConfig", System.UriKind.Relative)).Stream) {
                foreach (System.Xml.Linq.XElement endpoint in System.Xml.Linq.XElement.Load(config).Descendants("endpoint")) {
                    if (((string)(endpoint.Attribute("contract"))) == "XWcfSvc.IService1") {
                        return new System.ServiceModel.EndpointAddress(((string)(endpoint.Attribute("address"))));
                    }
                }
            }
            throw new System.InvalidOperationException("ServiceReferences.ClientConfig has no endpoint for XWcfSvc.IService1.");
        }
        
        protected override 脑筋急转弯.XWcfSvc.IService1 CreateChannel() {
            return new Service1ClientChannel(this);
        }
        
        private class Service1ClientChannel : System.ServiceModel.ClientBase<脑筋急转弯.XWcfSvc.IService1>.ChannelBase<脑筋急转弯.XWcfSvc.IService1>, 脑筋急转弯.XWcfSvc.IService1 {
            
            public Service1ClientChannel(System.ServiceModel.ClientBase<脑筋急转弯.XWcfSvc.IService1> client) : 
                    base(client) {
            }
            
            public System.IAsyncResult BeginGetBest10BestTimeOverall(string appID, string category, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = appID;
                _args[1] = category;
                System.IAsyncResult _result = base.BeginInvoke("GetBest10BestTimeOverall", _args, callback, asyncState);
                return _result;
            }
            
            public System.Collections.ObjectModel.ObservableCollection<脑筋急转弯.XWcfSvc.TimeScore> EndGetBest10BestTimeOverall(System.IAsyncResult result) {
                object[] _args = new object[0];
                System.Collections.ObjectModel.ObservableCollection<脑筋急转弯.XWcfSvc.TimeScore> _result = ((System.Collections.ObjectModel.ObservableCollection<脑筋急转弯.XWcfSvc.TimeScore>)(base.EndInvoke("GetBest10BestTimeOverall", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginGetBest10BestTimeOverallLastWeek(string appID, string category, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[2];
                _args[0] = appID;
                _args[1] = category;
                System.IAsyncResult _result = base.BeginInvoke("GetBest10BestTimeOverallLastWeek", _args, callback, asyncState);
                return _result;
            }
            
            public System.Collections.ObjectModel.ObservableCollection<脑筋急转弯.XWcfSvc.TimeScore> EndGetBest10BestTimeOverallLastWeek(System.IAsyncResult result) {
                object[] _args = new object[0];
                System.Collections.ObjectModel.ObservableCollection<脑筋急转弯.XWcfSvc.TimeScore> _result = ((System.Collections.ObjectModel.ObservableCollection<脑筋急转弯.XWcfSvc.TimeScore>)(base.EndInvoke("GetBest10BestTimeOverallLastWeek", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginCheckNewScoreAddIfBest(脑筋急转弯.XWcfSvc.TimeScore myScore, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[1];
                _args[0] = myScore;
                System.IAsyncResult _result = base.BeginInvoke("CheckNewScoreAddIfBest", _args, callback, asyncState);
                return _result;
            }
            
            public bool EndCheckNewScoreAddIfBest(System.IAsyncResult result) {
                object[] _args = new object[0];
                bool _result = ((bool)(base.EndInvoke("CheckNewScoreAddIfBest", _args, result)));
                return _result;
            }
            
            public System.IAsyncResult BeginCheckNewScore(string appID, string category, int score, System.AsyncCallback callback, object asyncState) {
                object[] _args = new object[3];
                _args[0] = appID;
                _args[1] = category;
                _args[2] = score;
                System.IAsyncResult _result = base.BeginInvoke("CheckNewScore", _args, callback, asyncState);
                return _result;
            }
            
            public bool EndCheckNewScore(System.IAsyncResult result) {
                object[] _args = new object[0];
                bool _result = ((bool)(base.EndInvoke("CheckNewScore", _args, result)));
                return _result;
            }
        }
    }
}
