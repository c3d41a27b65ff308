/*
 * Parses a TCP endpoint description such as "tcp -h host -p port -t timeout -z" into host, port,
 * timeout and compression, and keeps a normalised form that ToString returns. The parsed host and
 * port then drive the acceptor, outgoing connections, Conflict and CompareTo, the last two
 * ignoring timeout and compression. Initialize writes the fields only after every option has
 * parsed, so an InvalidPassportException leaves earlier settings in place.
 */
using System;
using System.Text;
namespace Seldenor.Tcp
{
public class TcpPassport : IPassport, IComparable
{
  private Seldenor.Impl.Instance m_instance = null;
  private String m_strHost = null;
  private String m_strPassport = null;
  private int m_nPort = 0;
  private int m_nTimeout = 0; // In milliseconds
  private bool m_bCompress = false;
  private IConnector m_connector = null;

  /// <summary>
  /// Returns the first IPv4 address of this machine, or the host name itself when there is none,
  /// and logs every address when there is more than one.
  /// </summary>
  public static String GetLocalIPAddressString()
  {
    String strLocalAddress = System.Net.Dns.GetHostName();
    System.Net.IPAddress[] addrs = System.Net.Dns.GetHostAddresses(strLocalAddress);
    if (addrs.Length > 0)
    {
      for (int index = 0; index < addrs.Length; index++)
      {
        if (addrs[index].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
        {
          strLocalAddress = addrs[index].ToString();
          break;
        }
      }
      if (addrs.Length > 1)
      {
        Util.Logger.WriteLine("You have more than one IP addresses, and they are:");
        foreach (System.Net.IPAddress addr in addrs)
        {
          Util.Logger.WriteLine(addr.ToString());
        }
      }
    }
    return strLocalAddress;
  }
#region Public methods
  // "tcp [-h [#any | bind-address]] [-p port] [-t timeout] [-z]"
  public bool Initialize(String strPassport)
  {
    // Substring(0, 4) throws ArgumentOutOfRangeException on input shorter than four characters;
    // the prefix check ignores case, so "TCP " is accepted.
    String strPassportPrefix = strPassport.Substring(0, 4);
    strPassportPrefix = strPassportPrefix.ToLower();
    if (strPassportPrefix != "tcp " && strPassportPrefix != "tcp\t" &&
        strPassportPrefix != "tcp\n" && strPassportPrefix != "tcp\r")
    {
      throw new InvalidPassportException(strPassport);
    }
    String strOptions = strPassport.Substring(4);
    // "tcp " with nothing after it is rejected, but "tcp" followed only by whitespace passes and
    // yields no options, giving "tcp -t 0".
    if (strOptions.Length <= 0)
    {
      throw new InvalidPassportException(strPassport);
    }
    StringBuilder sbNormalizedPassport = new StringBuilder();
    sbNormalizedPassport.Append("tcp");
    String strHost = null;
    int nPort = 0;
    int nTimeout = 0;
    bool bCompress = false;
    char[] separator = { ' ', '\t', '\n', '\r' };
    String[] fields = strOptions.Split(separator);
    int index = 0;
    // Consecutive separators produce empty fields, which are skipped.
    while (index < fields.Length)
    {
      if (fields[index].Length == 0)
      {
        ++index;
        continue;
      }
      String option = fields[index++].Trim();
      // Each option is exactly a dash and one letter; anything else, such as "-port" or a stray
      // value, is invalid.
      if (option.Length != 2 || option[0] != '-')
      {
        throw new InvalidPassportException(strPassport);
      }
      String argument = null;
      // The next non-empty field counts as this option's argument only when it does not start with
      // '-'.
      while (index < fields.Length && fields[index].Length == 0) ++index;
      // A field starting with '-' is never an argument, so in "-t -5" the "-5" becomes the next
      // option and the default case rejects it.
      if (index < fields.Length && fields[index][0] != '-')
      {
        argument = fields[index++];
      }
      // Repeated options are allowed: the last value wins, but each occurrence is appended to the
      // normalised string, so "-p 1 -p 2" gives port 2 and " -p 1 -p 2".
      switch (option[1])
      {
        case 'h':
          {
            if (argument == null)
            {
              throw new InvalidPassportException(strPassport);
            }
            if (argument[0] == '#')
            {
              if (argument == "#any")
              {
                strHost = System.Net.Dns.GetHostName();
                sbNormalizedPassport.Append(" -h ");
                sbNormalizedPassport.Append(strHost);
                strHost = System.Net.IPAddress.Any.ToString();
              }
              else
              {
                throw new InvalidPassportException(strPassport);
              }
            }
            else
            {
              // assume it's an IP address for now
              System.Net.IPAddress ipaddr = null;
              if (System.Net.IPAddress.TryParse(argument, out ipaddr))
              {
                if (System.Net.IPAddress.Any.Equals(ipaddr))
                {
                  strHost = GetLocalIPAddressString();
                  sbNormalizedPassport.Append(" -h ");
                  sbNormalizedPassport.Append(strHost);
                  strHost = System.Net.IPAddress.Any.ToString();
                  break;
                }
                else
                {
                  strHost = ipaddr.ToString();
                }
              }
              else
              {
                // A name is replaced by its first resolved IPv4 address; with only non-IPv4
                // addresses the name itself is kept, and zero addresses are invalid.
                strHost = argument;
                System.Net.IPAddress[] addrs = System.Net.Dns.GetHostAddresses(argument);
                if (addrs.Length > 0)
                {
                  for (int addri = 0; addri < addrs.Length; addri++)
                  {
                    if (addrs[addri].AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                      strHost = addrs[addri].ToString();
                      break;
                    }
                  }
                }
                else
                {
                  throw new InvalidPassportException(strPassport);
                }
              }
              sbNormalizedPassport.Append(" -h ");
              sbNormalizedPassport.Append(strHost);
            }
          }
          break;
        case 'p':
          {
            if (argument == null)
            {
              throw new InvalidPassportException(strPassport);
            }
            try
            {
              nPort = int.Parse(argument);
            }
            catch (FormatException)
            {
              throw new InvalidPassportException(strPassport);
            }
            // Port 0 passes the range check.
            if (nPort < 0 || nPort > 65535)
            {
              throw new InvalidPassportException(strPassport);
            }
            // The argument text is appended as given, so "-p 080" normalises as "-p 080" while the
            // port is 80.
            sbNormalizedPassport.Append(" -p ");
            sbNormalizedPassport.Append(argument);
          }
          break;
        case 't':
          {
            if (argument == null)
            {
              throw new InvalidPassportException(strPassport);
            }
            try
            {
              // The timeout is in milliseconds with no range check here; a negative value cannot
              // arrive because its field would start with '-'.
              nTimeout = int.Parse(argument);
            }
            catch (FormatException)
            {
              throw new InvalidPassportException(strPassport);
            }
            sbNormalizedPassport.Append(" -t ");
            sbNormalizedPassport.Append(argument);
          }
          break;
        case 'z':
          {
            // -z is a bare flag, so a following non-option field such as "-z 1" makes the passport
            // invalid.
            if (argument != null)
            {
              throw new InvalidPassportException(strPassport);
            }
            bCompress = true;
            sbNormalizedPassport.Append(" -z");
          }
          break;
        default:
          {
            throw new InvalidPassportException(strPassport);
          }
      }
    }
    m_strHost = strHost;
    m_nPort = nPort;
    m_nTimeout = nTimeout;
    m_bCompress = bCompress;
    m_strPassport = sbNormalizedPassport.ToString();
    String strTimeout = " -t ";
    int findIndex = m_strPassport.IndexOf(strTimeout);
    if (findIndex == -1)
    {
      m_strPassport = (sbNormalizedPassport.ToString() + " -t " + (m_nTimeout.ToString()));
    }
    return true;
  }

  public PassportType Type()
  {
    return PassportType.TcpPassport;
  }

  // Timeout is expressed in milli-seconds
  // The timeout value for a connection establishment
  public int Timeout
  {
    get
    {
      return m_nTimeout;
    }
    set
    {
      m_nTimeout = value;
    }
  }
  public bool IsCompress()
  {
    return m_bCompress;
  }
  /// <summary>
  /// The cast relies on an equal Type() meaning the other object is a TcpPassport.
  /// </summary>
  public bool Conflict(IPassport other)
  {
    if (other.Type() != this.Type())
    {
      return false;
    }
    TcpPassport tcpOther = (TcpPassport)other;
    // We don't need consider the passport is compress.
    if (m_strHost == tcpOther.m_strHost && 
      m_nPort == tcpOther.m_nPort)
    {
      return true;
    }
    return false;
  }

  // Passport comparison: (host and port are compared but timeout is not)
  public int CompareTo(object obj)
  {
    // Returns only 0 or 1, so it separates equal host and port from anything else but gives no
    // ordering.
    if (!(obj is TcpPassport))
    {
      return 1;
    }
    TcpPassport passport = (TcpPassport)obj;
    if (String.Compare(this.m_strHost, passport.m_strHost) != 0)
    {
      return 1;
    }
    if (this.m_nPort != passport.m_nPort)
    {
      return 1;
    }
    return 0;
  }

  public IConnectionFactory CreateConnectionFactory(IObjectAdapter adapter)
  {
    return new TcpConnectionFactory(this, adapter);
  }

  public IAcceptor CreateAcceptor()
  {
    return new TcpAcceptor(m_instance, m_strHost, m_nPort);
  }

  public IOutgoingConnection CreateClientConnection()
  {
    // The connector is created on first use and reused for later connections.
    if (m_connector == null)
    {
      m_connector = new TcpConnector(m_instance);
    }
    try
    {
      // Uses the current timeout, which the Timeout setter may have changed since Initialize.
      System.Net.IPEndPoint remoteAddress = Seldenor.Impl.Network.GetAddress(m_strHost, m_nPort);
      IOutgoingConnection conn = m_connector.Connect(remoteAddress, m_nTimeout);
      return conn;
    }
    catch (Exception e)
    {
      // Any failure in resolving or connecting is logged and reported as null instead of thrown.
      Util.Logger.WriteLine("CreateClientConnection to " + m_strHost + ":" + m_nPort + 
        " failed!\n" + e.ToString());
      return null;
    }
  }
#endregion

  /// <summary>
  /// Defaults before Initialize: empty host, port 0 and the bare string "tcp".
  /// </summary>
  internal TcpPassport(Seldenor.Impl.Instance instance)
  {
    m_instance = instance;
    m_nPort = 0;
    m_strHost = "";
    m_strPassport = "tcp";
  }

  public override string ToString()
  {
    return m_strPassport;
  }
}
}
