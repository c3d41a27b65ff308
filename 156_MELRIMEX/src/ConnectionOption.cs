namespace MELRIMEX
{
    /// <summary>
    /// T2를 PC로 로그인 또는 연결하기 위해 필요한 정보.
    /// 일반 이름/암호, on/off-line, 자체검증모드의 경우 따로 도메인이 필요하지 않고 서버명으로 도메인이 정해짐.
    /// 자체검증모드의 경우 TVClientApp에서 사용되는 계정 도메인은 서버 T2/T3/kxStudio의 계정 도메인이 됨.
    /// 다만 사용자 id는 다릅니다.
    /// 즉, 서버 접근 계정명은 'physical 서버명'으로 도메인이 정해지며,
    /// App에서 로그인하는 사용자 이름은 도메인은 서버명으로 하고 사용자명은 다른 도메인으로 기술하면 로그인됨.
    /// 따라서 App에서 로그인할 때는 서버명, 로그인ID, 비밀번호만 설정하면 됨(도메인을 AD로 설정할 필요 없음).
    /// 범용 접속모드에서는 도메인 그룹 설정 선택 가능하도록 함.
    /// </summary>
    /// 
    public class ConnectionOption
    {
        /// <summary>
        /// Server name alone fixes the login domain in plain, on/off-line and self-check modes, so
        /// no separate domain field exists.
        /// </summary>
        public string ServerName;
        public string ServerPort;
        public string UserName;     // Base.TVClientApp.USER_ID_DEFAULT 기본 값. 
        public string Password;         // Base.TVClientApp.USER_PASSWORD_DEFAULT 기본 값
        public string ApplicationName;
        /// <summary>
        /// Only meaningful for offline logon, where it names the local node.
        /// </summary>
        public string ClientName;		/// Offline 로그인일 때 LocalNode명(DBClientAgent명)을 말함.
        public byte NetUserFlag;
        public int NetworkTimeout;		/// Connect를 할 때 Timeout을 지정함.
        /// <summary>
        /// Composite of self-check, on/off-line and ad hoc bits; 0 is a plain online logon, 2
        /// self-check online, 3 self-check offline.
        /// </summary>
        public int ConnectionFlags;		/// 자체검증모드+ON-LINE/OFFLINE+AdHoc의 복합값, 일반 ON-LINE Logon은 0, ADHoc 자체검증+ON-LINE은 2, ADHoc 자체검증+Off-LINE 3
        public int Reserved1;
        public int Reserved2;
        public string Reserved3;
        public string Reserved4;		/// 국정원도메인(s/w)+업체명(v/w).

    }
}
