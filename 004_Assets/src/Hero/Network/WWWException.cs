/*
 * Turns a failed WWW request into a typed exception and defines the exception hierarchy for it.
 * Parse reads the HTTP status from the STATUS response header. For a 500, the body is decoded as
 * JSON into a BackendErrorClassification, and its type name picks an authentication,
 * authorization, player-name, update or payment subclass. Statuses 502 to 504 become
 * GatewayException, and any other failure becomes WWWDnsAutoBan or HttpException depending on the
 * error text. Because ExpiredSessionException derives from InvalidSessionException, and all auth
 * errors share AuthException, catch blocks must list the more specific type first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;


namespace Hero.Network
{
    /// <summary>
    /// A plain record of a completed response. Only the four-argument constructor sets its
    /// properties; the parameterless one leaves Status at 0 and the rest null.
    /// </summary>
    public class Response
    {
        public Response()
        {}

        public Response(int status, string message, byte[] body, Dictionary<string, string> headers)
        {
            Status = status;
            Message = message;
            Body = body;
            Headers = headers;
        }

        public int Status { get; private set; }

        public string Message { get; private set; }

        public byte[] Body { get; private set; }

        public Dictionary<string, string> Headers { get; private set; }
    }

    public class WWWErrorException
    {
        /// <summary>
        /// The greedy prefix makes the group capture the last three-digit run in the status line.
        /// For example, "HTTP/1.1 500 Internal Server Error" yields "500", because "1.1" has no
        /// three consecutive digits.
        /// </summary>
        private static Regex _regEx = new Regex(".*(\\d{3})");
        public const string WWW_DNS_AUTO_BAN = "Couldn't resolve host";

        public static Exception Parse(WWW www, IHeroCredentials sbsCred)
        {
            // Stays -1 when the STATUS header is missing or does not match. That sends the call
            // past both status branches to the fallback exceptions at the end.
            int status = -1;
            string message = www.error;

            // Any exception while reading the headers, such as a null header dictionary, is
            // swallowed, so a missing status never stops the error from being classified.
            try
            {
                if (www.responseHeaders.ContainsKey("STATUS"))
                {
                    Match match = _regEx.Match(www.responseHeaders["STATUS"]);
                    if (match.Success)
                    {
                        // Groups[0] is the whole match; group 1 holds the three digits.
                        if (match.Groups.Count >= 1)
                        {
                            int.TryParse(match.Groups[1].ToString(), out status);
                        }
                    }
                }
            }
            catch
            {
                // ignored if parsing fails
            }
            if (status == 500)
            {
                var msg = string.Format("Backend Replied with Status 500: {0}", message);

                // Starts from a generic BackendException built from the WWW, whose constructor
                // parses the response body. It is returned unchanged when the body has no
                // classification or when its type matches none of the names below.
                var exception = new BackendException(message, www);

                var classifier = exception.ErrorClassification;

                // Each branch compares the backend's type string in full, case-sensitively, with a
                // C# class name; a type of "ExpiredSessionException" selects
                // ExpiredSessionException and not its base. Replacements get the classification
                // but not the WWW, so their ResponseBody stays null.
                if (classifier != null && classifier.type != null)
                {
                    //Authentication
                    if (classifier.type.Equals(typeof (NoDeviceCredentialsException).Name))
                    {
                        msg +=
                            ". NetworkStack: There are no valid Device credentaials. Use RegisterDevice() to register a new device.";
                        exception = new NoDeviceCredentialsException(message, classifier);
                    }
                    else if (classifier.type.Equals(typeof (NoSessionException).Name))
                    {
                        msg +=
                            ". NetworkStack: There are no valid session credentials. Use Authenticate() to get new session credentials.";
                        exception = new NoSessionException(message, classifier);
                    }
                    else if (classifier.type.Equals(typeof (InvalidDeviceCredentialsException).Name))
                    {
                        msg +=
                            ". NetworkStack: Corrupt device credentials. Please re-register as a new device with RegisterDevice()";
                        exception = new InvalidDeviceCredentialsException(message, classifier);
                    }
                    else if (classifier.type.Equals(typeof (InvalidSessionException).Name))
                    {
                        msg +=
                            ". NetworkStack: Session Credentials are invalid. Please Re-authenticate with Authenticate(). Hint: Show a UI Popup. ";
                        exception = new InvalidSessionException(message, classifier);
                    }
                    else if (classifier.type.Equals(typeof (ExpiredSessionException).Name))
                    {
                        msg +=
                            ". NetworkStack: Session Credentials have expired. Please Re-authenticate with Authenticate(). This can be done automatically.";
                        exception = new ExpiredSessionException(message, classifier);
                    }
                        //Authorization
                    else if (classifier.type.Equals(typeof (UserIdNotAuthorized).Name))
                    {
                        // The ids are read only to build the message text, and a null credential
                        // just skips that text. The exception is created either way.
                        if (sbsCred != null)
                        {
                            msg += ". NetworkStack: This userId: " + sbsCred.UserId + 
                                " is not authorized for this deviceId: " + sbsCred.DeviceId +
                                ". Please switch to one of the provided userIds. If there is none you have to re-Register the device using RegisterDevice().";
                        }
                        exception = new UserIdNotAuthorized(message, classifier);
                    }
                    else if (classifier.type.Equals(typeof (UpdatePlayerNameFailedException).Name))
                    {
						// The subtype is passed on so that the IsTaken, IsNotAllowed and IsError
						// flags can be read.
						exception = new UpdatePlayerNameFailedException (message, classifier, classifier.subType);
                    }
                    else if (classifier.type.Equals(typeof (UpdateMandatoryException).Name))
                    {
						exception = new UpdateMandatoryException (message, classifier);
                    }
                    else if (classifier.type.Equals(typeof (PaymentValidationException).Name))
                    {
						exception = new PaymentValidationException (message, classifier);
                    }


                    // Reached only when a classification with a non-null type was parsed, whether
                    // or not a subclass was chosen.
                    DebugLog.Info("500 exception is parsed to {0}", exception.GetType());

                }


                return exception;
            }
            // Statuses 502, 503 and 504 become GatewayException, which keeps the status and stores
            // the WWW error text as ResponseBody. A 501 or any other code falls through.
            if ((status >= 502) && (status <= 504))
            {
                return new GatewayException((string.Format("Gateway Replied with Status {0}: {1}", status, message)),
                                            message, status);
            }
            Exception backEndException;

            // A missing status still reaches this point. For error text without the
            // host-resolution phrase, the result reads "WWW return error status -1: ...".
            if ( message.Contains( WWW_DNS_AUTO_BAN))
            {
                backEndException = new WWWDnsAutoBan( string.Format("WWW got error '{0}', will auto retry after delay", message) );
            }
            else
            {
                backEndException = new HttpException( string.Format("WWW return error status {0}: {1}", status, message));
            }
            
            return backEndException;
        }
    }

    /// <summary>
    /// Parse raises this when the WWW error text contains WWW_DNS_AUTO_BAN. It carries only a
    /// message.
    /// </summary>
    public class WWWDnsAutoBan : Exception
    {
        public WWWDnsAutoBan( string msg )
            : base( msg )
        {
        }
    }

    /// <summary>
    /// The fallback for failures that are neither a 500 nor a gateway status. A catch for
    /// HttpException also catches HttpExceptionEmptyLine.
    /// </summary>
    public class HttpException : Exception
    {
        public HttpException(string msg)
            : base(msg)
        {
        }

        public HttpException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }
    }

    public class HttpExceptionEmptyLine : HttpException
    {
        public HttpExceptionEmptyLine(string msg)
            : base(msg)
        {
        }

        public HttpExceptionEmptyLine(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }
        
    }

    public class BackendException : Exception
    {
        /// <summary>
        /// This constructor and the next one leave ErrorClassification and ResponseBody null.
        /// </summary>
        public BackendException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }

        public BackendException(string msg)
            : base(msg)
        {
        }

        /// <summary>
        /// Keeps the WWW and parses its body immediately, so ErrorClassification is ready as soon
        /// as the object exists. ResponseBody holds the decoded text even when JSON mapping fails.
        /// </summary>
        public BackendException(string message, WWW response)
            : base(message)
        {
            _responseBody = response;
            ErrorClassification = Classification();
        }

        /// <summary>
        /// Overload constructor that takes an instance of a  classified Backend error.
        /// </summary>

        public BackendException(string message, BackendErrorClassification classification)
            : base(message)
        {
            // ResponseBody is left null here, because there is no WWW to decode.
            ErrorClassification = classification;
        }

        public string ResponseBody
        {
            get;
            private set;
        }

        public BackendErrorClassification ErrorClassification
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns null when there is no WWW, or when decoding or mapping throws. The failure is
        /// logged and swallowed, so Parse keeps the plain BackendException.
        /// </summary>
        private BackendErrorClassification Classification()
        {
            if (_responseBody != null)
            {
                try
                {
                    ResponseBody = Encoding.UTF8.GetString(_responseBody.bytes);
                    // JsonMapper fills the classification's public fields from JSON keys of the
                    // same names: message, classification, type and subType.
                    BackendErrorClassification classification = Alsanor.LitJSON.JsonMapper.ToObject<BackendErrorClassification>(ResponseBody);
                    return classification;
                }
                catch
                {
                    DebugLog.Error("Could not parse reponse body on 500 exception, regular backend error will be handled");
                    // use default exception when BackendErrorClassification is not available
                }
            }

            return null;
        }

        #region Data

        private WWW _responseBody;

        #endregion
    }

    public class GatewayException : Exception
    {
        /// <summary>
        /// Status is the HTTP code. ResponseBody is set only by the constructor that takes a string
        /// body and stays null with the other two.
        /// </summary>
        public GatewayException(string msg, Exception innerException, int status)
            : base(msg, innerException)
        {
            Status = status;
        }

        public GatewayException(string msg, int status)
            : base(msg)
        {
            Status = status;
        }

        public GatewayException(string message, string responseBody, int status)
          : base(message)
        {
          ResponseBody = responseBody;
          Status = status;
        }

        public string ResponseBody
        {
          get; private set;
        }

        public int Status
        {
            get; private set;
        }
    }

    /// <summary>
    /// Backend Error classification.
    /// </summary>
    public class BackendErrorClassification
    {
        /// <summary>
        /// The default.
        /// </summary>
        /// <value>default userfacing error message.</value>
        public String message;

        /// <summary>
        /// The classification.
        /// </summary>
        /// <value> 
        /// Classification from client perspective where this error came up:
        /// <para> <c>EXPECTED</c>  - User expeced error, something trying without being allowed</para>
        /// <para> <c>UNEXPECTED</c> - Unknown error coming from Client</para>
        /// <para> <c>ILLEGAL</c> - User is kind of cheating..</para>
        /// </value>
        public String classification;


        /// <summary>
        /// The type.
        /// </summary>
        /// <value>Typename of the Java exception which caused the unexpeceted crash.</value>
        public String type;


        /// <summary>
        /// The sub type.
        /// </summary>
        /// <value>Optional value which can be used for example to identify different reasons of ILLEGAL exceptions</value>
        public string subType;

    }

    /// <exclude />
    public class AuthException : BackendException
    {
        /// <summary>
        /// Base of NoDeviceCredentials, InvalidDeviceCredentials, NoSession, InvalidSession,
        /// ExpiredSession and UserIdNotAuthorized, so one catch for AuthException covers all six.
        /// The player-name, update and payment exceptions derive from BackendException instead, so
        /// that catch misses them.
        /// </summary>
        public AuthException(string msg)
            : base(msg)
        {
        }

        public AuthException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }

        /// <summary>
        /// Overload constructor that takes an instance of a classified Authorization Error.
        /// </summary>
        public AuthException(string msg, BackendErrorClassification classification)
            : base(msg, classification)
        {
        }
    }

    /// <summary>
    /// Exception for requests if there are no device credentials.
    /// </summary>
    /// <exclude />
    public class NoDeviceCredentialsException : AuthException
    {
        /// <summary>
        /// Parse picks this for a type of "NoDeviceCredentialsException", using the classification
        /// constructor.
        /// </summary>
        public NoDeviceCredentialsException(string msg)
            : base(msg)
        {
        }

        public NoDeviceCredentialsException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }

        /// <summary>
        /// Overload constructor that takes an instance of a classified Authorization Error.
        /// </summary>
        public NoDeviceCredentialsException(string msg, BackendErrorClassification classification)
            : base(msg, classification)
        {
        }
    }

    /// <summary>
    /// Exception will be thrown if the passed credentials failed to authenticate the device.
    /// </summary>
    /// <exclude />
    public class InvalidDeviceCredentialsException : AuthException
    {
        /// <summary>
        /// Parse picks this for a type of "InvalidDeviceCredentialsException", which is kept
        /// separate from the case with no credentials at all.
        /// </summary>
        public InvalidDeviceCredentialsException(string msg)
            : base(msg)
        {
        }

        public InvalidDeviceCredentialsException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }

        /// <summary>
        /// Overload constructor that takes an instance of a classified Authorization Error.
        /// </summary>
        public InvalidDeviceCredentialsException(string msg, BackendErrorClassification classification)
            : base(msg, classification)
        {
        }
    }

    /// <exclude />
    public class NoSessionException : AuthException
    {
        /// <summary>
        /// Parse picks this for a type of "NoSessionException".
        /// </summary>
        public NoSessionException(string msg)
            : base(msg)
        {
        }

        public NoSessionException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }

        /// <summary>
        /// Overload constructor that takes an instance of a classified Authorization Error.
        /// </summary>
        public NoSessionException(string msg, BackendErrorClassification classification)
            : base(msg, classification)
        {
        }
    }

    /// <exclude />
    public class InvalidSessionException : AuthException
    {
        /// <summary>
        /// Parse picks this for a type of "InvalidSessionException"; an "ExpiredSessionException"
        /// type produces the subclass instead.
        /// </summary>
        public InvalidSessionException(string msg)
            : base(msg)
        {
        }

        public InvalidSessionException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }

        /// <summary>
        /// Overload constructor that takes an instance of a classified Authorization Error.
        /// </summary>
        public InvalidSessionException(string msg, BackendErrorClassification classification)
            : base(msg, classification)
        {
        }
    }

    /// <exclude />
    public class ExpiredSessionException : InvalidSessionException
    {
        /// <summary>
        /// Derives from InvalidSessionException, so place a catch for it before any catch of its
        /// base if expiry needs separate handling.
        /// </summary>
        public ExpiredSessionException(string msg)
            : base(msg)
        {
        }

        public ExpiredSessionException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }

        /// <summary>
        /// Overload constructor that takes an instance of a classified Authorization Error.
        /// </summary>
        public ExpiredSessionException(string msg, BackendErrorClassification classification)
            : base(msg, classification)
        {
        }
    }

    /// <exclude />
    public class UserIdNotAuthorized : AuthException
    {
        /// <summary>
        /// Replace this string da with the new user id (deleted account or other user id).
        /// </summary>
        public string NewUserId = string.Empty;

        /// <summary>
        /// Every constructor except the last leaves NewUserId as an empty string; Parse uses the
        /// classification-only one.
        /// </summary>
        public UserIdNotAuthorized(string msg)
            : base(msg)
        {
        }

        public UserIdNotAuthorized(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }

        /// <summary>
        /// Overload constructor that takes an instance of a classified Authorization Error.
        /// </summary>
        public UserIdNotAuthorized(string msg, BackendErrorClassification classification)
            : base(msg, classification)
        {
        }

        /// <summary>
        /// The only constructor that sets NewUserId.
        /// </summary>
        public UserIdNotAuthorized(string msg, BackendErrorClassification classification, string newUserId)
            : base(msg, classification)
        {
            NewUserId = newUserId;
        }
    }

    public class UpdatePlayerNameFailedException : BackendException {
     
        /// <summary>
        /// Null when the two-argument constructor is used, which makes all three flags false.
        /// </summary>
        private readonly string subtype;


        public UpdatePlayerNameFailedException(string msg, BackendErrorClassification classification) : base(msg, classification)
        {
        }

        public UpdatePlayerNameFailedException(string msg, BackendErrorClassification classification, string subType) : base(msg, classification)
        {
            subtype = subType;
        }

        public bool IsTaken{
            // Exact, case-sensitive match: "TAKEN" gives true and "taken" gives false.
            get { return subtype == "TAKEN"; }
        } 

        public bool IsNotAllowed
        {
            get { return subtype == "NOT_ALLOWED"; }
        }
        public bool IsError
        {
            get { return subtype == "ERROR"; }
        }
    }

    public class UpdateMandatoryException : BackendException{

        public UpdateMandatoryException(string msg, BackendErrorClassification classification) : base(msg, classification)
        {
        }

        /// <summary>
        /// Reads the classification's subType, so ErrorClassification must be non-null. Parse meets
        /// this by building the exception only after its null check.
        /// </summary>
        public string minVersion
        {
            get { 
        
                return ErrorClassification.subType;
            }
        }
    }

    public class PaymentValidationException : BackendException{
        private readonly string subtype;

        /// <summary>
        /// Reads classification.subType right away, so a non-null classification is required. Parse
        /// always supplies one.
        /// </summary>
        public PaymentValidationException(string msg,BackendErrorClassification classification) : base(msg, classification)
        {
            this.subtype = classification.subType;
        }

        public bool IsPaymentValid
        {
            // A null subType or "PAYMENT_INVALID" gives false; any other text, such as "OK", gives
            // true.
            get { return null != subtype && subtype != "PAYMENT_INVALID";  }
        }
    }
}
