/*
 * Exposes four product, job and release-table queries as thin wrappers, each of which builds a new
 * DNBSORWS and forwards its arguments, and a command-line entry point that drives them. main picks
 * an operation from args[0], reads the rest of its inputs by position, calls the matching wrapper,
 * and sends the result to a listener at a host and port given on the command line. When the
 * SOR_WS_ODT environment variable is set, the wrappers are skipped and a fixed sample string is
 * sent instead. The static attrName and attrValue arrays are state shared by all instances: the
 * two setter methods replace them, and main passes them, as they stand, to the product and job
 * list queries.
 */
using System;
using System.Runtime.CompilerServices;
using com.quavanex.dnbsorwebservices.dnbsorws;
using com.ms.vjsharp.lang;
using com.ms.vjsharp.util;
using java.io;
using java.lang;
using java.net;
using Object = System.Object;
using String = System.String;

namespace com.quavanex.dnbsorbase.dnbsorjni
{
    public class IDNBSORJNI
    {
        /// <summary>
        /// Parallel to attrValue: index j of each array holds one attribute's name and value. These
        /// arrays are static, so a setter call made through any instance replaces them for every
        /// caller.
        /// </summary>
        public static string[] attrName;

        public static string[] attrValue;

        /// <summary>
        /// Each wrapper keeps no state of its own: it creates a fresh DNBSORWS per call and returns
        /// its result unchanged, null included.
        /// </summary>
        public virtual string[] getProductIDList(string login, string passWord,
            string projectID, string[] attrName, string[] attrValue)
        {
            return new DNBSORWS().getProductIDList(login, passWord, projectID, attrName, attrValue);
        }

        public virtual string[] getJobList(string login, string passWord,
            string projectID, string FilterString, string productID, string procToProdReltion,
            string[] attrName, string[] attrValue)
        {
            return new DNBSORWS().getJobList(login, passWord, projectID, FilterString, productID, procToProdReltion, attrName, attrValue);
        }

        public virtual string getReleaseTableStatus(string login, string passWord,
            string projectID, string filterString, string e5JobID, string rtXSLPath,
            string rtXSDPath)
        {
            return new DNBSORWS().getReleaseTableStatus(login, passWord, projectID, filterString, e5JobID, rtXSLPath, rtXSDPath);
        }

        public virtual string setReleaseTableStatus(string login, string passWord, 
            string projectID, string filterString, string jobID, string effectivity, 
            string soiState, bool pdXMLFlag)
        {
            return new DNBSORWS().setReleaseTableStatus(login, passWord, projectID, filterString, jobID, effectivity, soiState, pdXMLFlag);
        }

        /// <summary>
        /// args[0] names the operation and each branch reads its remaining arguments at fixed
        /// positions. A missing argument or a non-numeric port throws an exception that neither
        /// catch handles, so the final cleanup call is skipped. The if blocks are not chained with
        /// else, but they test different literal words, so at most one of them runs.
        /// </summary>
        public static void main(string[] args)
        {
            // Runs the ObjectImpl static constructor before any of the library calls below.
            RuntimeHelpers.RunClassConstructor(typeof(ObjectImpl).TypeHandle);
            try
            {
                // StringImpl.equals is case-sensitive, so "generatesoi" matches none of the
                // branches and main only cleans up.
                if (StringImpl.equals(args[0], "GenerateSOI"))
                {
                    // In sample mode this branch prints a marker and returns early. It calls
                    // cleanup itself because the return skips the call at the end of main.
                    if (java.lang.System.getenv("SOR_WS_ODT") != null)
                    {
                        java.lang.System.@out.println("ODT SUCCESS FOR GenerateSOI");

                        Utilities.cleanupAfterMainReturns();
                        return;
                    }

                    // Without SORWS_TESTBATCH_PATH there is no program to run, so the branch
                    // prints a hint and returns, again cleaning up first.
                    string doitbatch_url = java.lang.System.getenv("SORWS_TESTBATCH_PATH");
                    string[] cmdArray = new string[2];
                    if (doitbatch_url != null)
                    {
                        cmdArray[0] = doitbatch_url;
                    }
                    else
                    {
                        java.lang.System.@out.println("Please set the variable for SORWS_TESTBATCH_PATH ");
                        Utilities.cleanupAfterMainReturns();
                        return;
                    }
                    cmdArray[1] = args[1];
                    // The command is the program path followed by args[1] as its only argument.
                    // The Process handle is not waited on, so main goes on without its exit
                    // status.
                    java.lang.Process proc = Runtime.getRuntime().exec(cmdArray);
                }

                if (StringImpl.equals(args[0], "GetProductIDList"))
                {
                    //Calling the web service

                    String login = args[1];
                    String passWord = args[2];
                    String projId = args[3];
                    String hostName = args[4];
                    // Expected layout: login, password, project, host, port at args[1] to args[5].
                    int port = Integer.parseInt(args[5]);

                    String responseString = "";
                    //CALLING ACTUAL METHOD
                    if ((java.lang.System.getenv("SOR_WS_ODT")) == null)
                    {
                        IDNBSORJNI obj = new IDNBSORJNI();
                        String[] buffer = obj.getProductIDList(login, passWord, projId, IDNBSORJNI.attrName,
                            IDNBSORJNI.attrValue);
                        if (buffer != null)
                        {
                            // An empty array and a null one print the same message, and both leave
                            // responseString as "" for the socket write.
                            if (buffer.Length > 0)
                            {
                                for (int i = 0; i < (buffer.Length); i++)
                                {
                                    java.lang.System.@out.println(new StringBuffer().append("JOB :").append(buffer[i]).ToString()
                                        );
                                    // Joins the entries with commas and no trailing separator; for
                                    // {"A","B","C"} the loop builds "A", then "A,B", then "A,B,C".
                                    if (i == 0) responseString = buffer[i];
                                    else responseString = new StringBuffer().append(responseString)
                                        .append(",").append(buffer[i]).ToString();
                                }
                            }
                            else
                            {
                                java.lang.System.@out.println("OUTPUT is null");
                            }
                        }
                        else
                        {
                            java.lang.System.@out.println("OUTPUT is null");
                        }
                    }
                    else
                    {
                        // The sample string still goes through the same socket write, so the
                        // receiving side can be tested without calling the wrappers.
                        responseString = "Sample response";
                    }

                    java.lang.System.@out.println(new StringBuffer().append(hostName).append(" / ").append(port).ToString()
                        );
                    Socket socket = new Socket(hostName, port);
                    // The second argument turns on autoflush, so println pushes the line out
                    // before socket.close runs.
                    PrintWriter @out = new PrintWriter(new OutputStreamWriter(socket
                        .getOutputStream()), true);

                    @out.println(responseString);
                    socket.close();
                }

                if (StringImpl.equals(args[0], "GetJobList"))
                {
                    //Calling the web service

                    String login = args[1];
                    String passWord = args[2];
                    String projId = args[3];
                    String in_filter_string = args[4];
                    String str_prdctID = args[5];
                    String str_procToProdReltion = args[6];
                    String hostName = args[7];
                    // args[9] is optional; the port at args[8] is still required.
                    String socketObjectSignature = args.Length > 9 ? args[9] : null;
                    int port = Integer.parseInt(args[8]);

                    String responseString = "";

                    //CALLING ACTUAL METHOD

                    if ((java.lang.System.getenv("SOR_WS_ODT")) == null)
                    {
                        IDNBSORJNI obj = new IDNBSORJNI();

                        String[] buffer = obj.getJobList(login, passWord, projId,
                            in_filter_string, str_prdctID, str_procToProdReltion, IDNBSORJNI.attrName,
                            IDNBSORJNI.attrValue);
                        if (buffer != null)
                        {
                            // Unlike the product list branch, an empty array prints nothing here
                            // and the loop leaves responseString as "".
                            for (int i = 0; i < (buffer.Length); i++)
                            {
                                java.lang.System.@out.println(new StringBuffer().append("JOB :")
                                    .append(buffer[i]).ToString());

                                if (i == 0) responseString = buffer[i];
                                else responseString = new StringBuffer().append(responseString)
                                    .append(",").append(buffer[i]).ToString();
                            }
                        }
                        else
                        {
                            java.lang.System.@out.println("OUTPUT is null");
                        }
                    }
                    else
                    {
                        responseString = "Sample response";
                    }

                    java.lang.System.@out.println(new StringBuffer().append(hostName).append(" / ").append(port)
                        .ToString());

                    Socket socket = new Socket(hostName, port);

                    PrintWriter @out = new PrintWriter(new OutputStreamWriter(socket
                        .getOutputStream()), true);

                    // With a signature, the line is prefixed; signature "S1" and jobs "J1,J2" give
                    // "S1=J1,J2". Without one, only the joined list is sent.
                    if (socketObjectSignature != null)
                        @out.println(new StringBuffer().append(socketObjectSignature).append("=")
                            .append(responseString).ToString());
                    else
                        @out.println(responseString);
                    socket.close();
                }

                if (StringImpl.equals(args[0], "GetReleaseTable"))
                {
                    //Calling the web service

                    String login = args[1];
                    String passWord = args[2];
                    String projId = args[3];
                    String in_filter_string = args[4];
                    String str_jobID = args[5];
                    String str_rtXSLPath = args[6];
                    String str_rtXSDPath = args[7];
                    String hostName = args[8];
                    int port = Integer.parseInt(args[9]);

                    String responseString = "";

                    //CALLING ACTUAL METHOD
                    if ((java.lang.System.getenv("SOR_WS_ODT")) == null)
                    {
                        IDNBSORJNI obj = new IDNBSORJNI();

                        responseString = obj.getReleaseTableStatus(login,
                            passWord, projId, in_filter_string, str_jobID, str_rtXSLPath,
                            str_rtXSDPath);

                        // print adds no newline, and a null response is not printed, though it is
                        // still written to the socket below.
                        if (responseString != null)
                            java.lang.System.@out.print(responseString);
                    }
                    else
                    {
                        responseString = "Sample response";
                    }

                    Socket socket = new Socket(hostName, port);
                    // These release-table branches send the result as a Java serialized object,
                    // not a text line, so the listener has to read an object.
                    ObjectOutputStream objOS = new ObjectOutputStream(socket.getOutputStream());

                    objOS.writeObject(responseString);

                    objOS.flush();
                    objOS.close();

                    socket.close();
                }

                if (StringImpl.equals(args[0], "SetReleaseTable"))
                {
                    //Calling the web service

                    String login = args[1];
                    String passWord = args[2];
                    String projId = args[3];
                    String in_filter_string = args[4];
                    String str_jobID = args[5];
                    String str_effect = args[6];
                    String str_SOIState = args[7];

                    bool pdXMLFlag = false;
                    // Only "true" in any letter case sets the flag; any other text, such as "yes"
                    // or "1", leaves it false.
                    if (StringImpl.equalsIgnoreCase(args[8], "true"))
                        pdXMLFlag = true;
                    String hostName = args[9];
                    int port = Integer.parseInt(args[10]);

                    String responseString = "";

                    if ((java.lang.System.getenv("SOR_WS_ODT")) == null)
                    {
                        IDNBSORJNI obj = new IDNBSORJNI();


                        // The result is not echoed to the console here, unlike the release-table
                        // read.
                        responseString = obj.setReleaseTableStatus(login,
                            passWord, projId, in_filter_string, str_jobID, str_effect,
                            str_SOIState, pdXMLFlag);
                    }
                    else
                    {
                        responseString = "Sample response";
                    }

                    Socket socket = new Socket(hostName, port);
                    ObjectOutputStream objOS = new ObjectOutputStream(socket.getOutputStream());

                    objOS.writeObject(responseString);

                    objOS.flush();
                    objOS.close();
                    socket.close();
                }
            }
            catch (ConnectException)
            {
                // ConnectException is a subtype of IOException, so its catch comes first to give a
                // refused connection its own message; every other I/O failure prints a stack
                // trace.
                java.lang.System.@out.println("There is no server Listening to write back the output");
            }
            catch (IOException e)
            {
                e.printStackTrace();
            }
            // Reached after any branch runs, or after none matches, and after either catch.
            Utilities.cleanupAfterMainReturns();
        }

        /// <summary>
        /// Rebuilds both static arrays from the attribute list, one slot per attribute in input
        /// order. A null or empty list does not clear the arrays to null; it stores one-element
        /// arrays whose only slot is null.
        /// </summary>
        public virtual void setAttributeNameAndValue(E5Attribute[] att)
        {
            int i, j, n;
            if ((att != null))
            {
                i = att.Length;
                if (i != 0)
                {
                    n = (i);
                    // New arrays are allocated on every call, so the pairs from an earlier call
                    // never remain in the arrays.
                    IDNBSORJNI.attrName = new String[n];
                    n = (i);
                    IDNBSORJNI.attrValue = new String[n];

                    for (j = 0; j < i; j++)
                    {
                        IDNBSORJNI.attrName[j] = StringImpl.createString();
                        IDNBSORJNI.attrValue[j] = StringImpl.createString();
                        IDNBSORJNI.attrName[j] = att[j].getAttributeName();
                        IDNBSORJNI.attrValue[j] = att[j].getAttributeValue();
                    }
                }
                else
                {
                    // For empty input the arrays end up with length 1, not 0, holding a single
                    // null name and a single null value.
                    n = (1);
                    IDNBSORJNI.attrName = new String[n];
                    n = (1);
                    IDNBSORJNI.attrValue = new String[n];
                    IDNBSORJNI.attrName[0] = null;
                    IDNBSORJNI.attrValue[0] = null;
                }
            }
            else
            {
                n = (1);
                IDNBSORJNI.attrName = new String[n];
                n = (1);
                IDNBSORJNI.attrValue = new String[n];
                IDNBSORJNI.attrName[0] = null;
                IDNBSORJNI.attrValue[0] = null;
            }
        }

        /// <summary>
        /// Single-attribute form of the setter above: the arrays always end up with length 1,
        /// holding this attribute's name and value, or null and null when att is null.
        /// </summary>
        public virtual void setAttributeNameAndValue2(E5Attribute att)
        {
            int n;
            if ((att != null))
            {
                n = (1);
                attrName = new String[n];
                n = (1);
                attrValue = new String[n];

                attrName[0] = att.getAttributeName();
                attrValue[0] = att.getAttributeValue();
            }
            else
            {
                n = (1);
                attrName = new String[n];
                n = (1);
                attrValue = new String[n];
                attrName[0] = null;
                attrValue[0] = null;
            }
        }

        public IDNBSORJNI()
        {
        }

        /// <summary>
        /// Hides Object.MemberwiseClone with a public virtual method. It returns the shallow copy
        /// from base.MemberwiseClone, and the value that ObjectImpl.clone returns is not used.
        /// </summary>
        public new virtual Object MemberwiseClone()
        {
            ObjectImpl.clone(this);
            return base.MemberwiseClone();
        }

        /// <summary>
        /// Delegates the text form of the object to ObjectImpl.jloToString.
        /// </summary>
        public override string ToString()
        {
            return ObjectImpl.jloToString(this);
        }
    }
}
