/*
 * Validates license requests and, when they pass, builds a license file and records the customer
 * and license in the database. The server and client entry points share one pipeline: a
 * service-mode gate read from app settings, blank-field checks, and per-serial lookups through
 * SoftwareSerialBAL. Next comes a merge of each serial's stored parameters into one name-to-value
 * map, generation of license bytes from a project file beside the assembly, and DalAdapter updates
 * for the customer and for each serial. Each entry point returns a one-element list of
 * LicenseResponse. Its ErrorCode is 0 on success, 1 when the server path emailed an activation
 * code instead, or otherwise a failure code (a negative validation code or the configured service
 * mode), with text from GetErrorMessage or the status message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Solderel.Lms.Data;

namespace Solderel.Lms.Business.BAL
{
    /// <summary>
    /// Has no fields; every method works only on its arguments, locals, application settings and
    /// the data-access helpers, so calls share no state through the instance.
    /// </summary>
    internal class LicenseProcessValidation
    {
        /// <summary>
        /// Server-side entry point that accepts a comma-separated list of serials. When ModifiedBy
        /// is -1 it first consults CheckServiceStatus. It then validates fields and serials, may
        /// divert to the activation-code email, merges the parameters of all serials, generates the
        /// license and writes customer and license rows. Every return path adds exactly one
        /// response; an exception is rethrown with only its message kept.
        /// </summary>
        internal List<DataContracts.LicenseResponse> ValidateServerLicenseParam(DataContracts.LicenseInfo param)
        {
            try
            {
                // The single response object filled on every exit path; which fields get set
                // depends on the path (ActivationCode on early exits, LicenseData and
                // LicenseFileName after generation).
                DataContracts.LicenseResponse license = new DataContracts.LicenseResponse();
                // Supplies the detail rows and the stored parameter rows for a given serial
                // string.
                SoftwareSerialBAL softSerBAL = new SoftwareSerialBAL();
                // 0 means no problem so far; each later stage runs only while it stays 0, and the
                // database stage's result overwrites it.
                int errorCode = 0;
                List<DataContracts.LicenseResponse> lstLicResp = new List<DataContracts.LicenseResponse>();

                // A ModifiedBy of -1 marks calls that must pass the service-mode gate; any other
                // value skips it entirely on this path.
                if (param.ModifiedBy == -1)
                {
                    //Check Service Status
                    List<DataContracts.ServiceStatus> lstServStat = CheckServiceStatus();
                    int serMode = 1;
                    string serMsg = string.Empty;

                    // CheckServiceStatus returns one entry, but the loop keeps the last one if
                    // more arrive; an empty list leaves serMode at 1 and lets the request through.
                    foreach (DataContracts.ServiceStatus servStat in lstServStat)
                    {
                        serMode = servStat.ServiceMode;
                        serMsg = servStat.StatusMessage;
                    }

                    // Any mode other than 1 ends the call here, with the mode itself as ErrorCode
                    // and the configured status text as message, before any field is checked.
                    if (serMode != 1)
                    {
                        license.ErrorCode = serMode;
                        license.ErrorMessage = serMsg;
                        license.ActivationCode = "";
                        lstLicResp.Add(license);

                        return lstLicResp;
                    }
                }

                //Check for empty params
                if (param.SerialNos.Trim().Equals(""))
                {
                    // These checks do not stop at the first hit; each blank field overwrites
                    // errorCode, so the last failing check in order wins. Example: blank SerialNos
                    // and blank Version leave -5. A null field throws at Trim and ends in the
                    // catch below.
                    errorCode = -1;
                }
                if (param.HWID.Trim().Equals(""))
                {
                    errorCode = -2;
                }
                if (param.CompanyEmail.Trim().Equals(""))
                {
                    errorCode = -3;
                }
                if (param.CompanyName.Trim().Equals(""))
                {
                    errorCode = -4;
                }
                if (param.Version.Trim().Equals(""))
                {
                    errorCode = -5;
                }
                if (param.CompanyAddress.Trim().Equals(""))
                {
                    errorCode = -6;
                }

                // Placed after the others, so a blank SI name or SI email reports -15 even when
                // earlier fields were blank as well.
                if (param.SIName.Trim().Equals("") || param.SIEmail.Trim().Equals(""))
                {
                    errorCode = -15;
                }

                //Check validity of Serial Number & get product details
                int softwareID = 0;
                // hasCustomer becomes true if any serial is already bound to a customer, and
                // emailChanged if any bound serial stores a different company email (compared
                // case-insensitively); together they decide the activation branch below.
                bool hasCustomer = false, emailChanged = false;
                // Takes the customer ID of the last bound serial processed; it is passed to
                // UpdateCustomer and then replaced by the ID that call returns.
                long custID = 0;
                // Database serial IDs, each added once, that later receive one UpdateLicense call
                // each in this order.
                List<long> lstSerialID = new List<long>();

                //Sequential validation
                string[] serials = param.SerialNos.Trim().Split(',');
                // Serials already handled, stored trimmed and upper-cased so that "ab1" and " AB1
                // " count as one entry and are looked up only once.
                List<string> validsers = new List<string>();

                // Example: "AB1, ,ab1,CD2" splits into "AB1", " ", "ab1" and "CD2"; the blank
                // piece is skipped and "ab1" repeats "AB1", so only AB1 and CD2 reach the lookup.
                foreach (string ser in serials)
                {
                    if (!ser.Trim().Equals(""))
                    {
                        
                        if (!validsers.Contains(ser.Trim().ToUpper()))
                        {
                            validsers.Add(ser.Trim().ToUpper());

                            // Checked only after a new serial is recorded. A field error from the
                            // blank checks therefore stops the loop before any database lookup,
                            // and an error set inside the inner loop below stops it at the next
                            // distinct serial.
                            if (errorCode != 0)
                            {
                                break;
                            }

                            // Exactly one detail row must come back; none or several both mean the
                            // serial cannot be identified, reported as -7, and this break leaves
                            // the serial loop at once.
                            List<DataContracts.SoftwareSerialDetails> lstSoftSerDtl = softSerBAL.GetSerialDetails(ser);

                            if (lstSoftSerDtl.Count == 0 || lstSoftSerDtl.Count > 1)
                            {
                                errorCode = -7;
                                break;
                            }

                            // A break in this inner loop leaves only the inner loop; the error it
                            // sets is picked up by the check at the top of the next distinct
                            // serial.
                            foreach (DataContracts.SoftwareSerialDetails softSerDtl in lstSoftSerDtl)
                            {
                                // Keeps a serial ID from being queued twice for UpdateLicense when
                                // two input strings resolve to the same row.
                                if (!lstSerialID.Contains(softSerDtl.SerialID))
                                {
                                    lstSerialID.Add(softSerDtl.SerialID);

                                    //Check StopLicense
                                    if (softSerDtl.StopLicense)
                                    {
                                        // A stopped serial rejects the whole request, whatever the
                                        // other serials hold.
                                        errorCode = -10;
                                        break;
                                    }

                                    //Check Customer Id
                                    if (softSerDtl.CustomerID != null)
                                    {
                                        // Only serials already bound to a customer are checked
                                        // against hardware ID and email; unbound serials go
                                        // straight to the product check.
                                        custID = (long)softSerDtl.CustomerID;
                                        hasCustomer = true;

                                        //Check License is same HWID
                                        if (string.Compare(param.HWID, softSerDtl.HWID, true) != 0)
                                        {
                                            //reissue check
                                            if (!softSerDtl.Reissue)
                                            {
                                                // The hardware ID differs (case-insensitive) and the
                                                // serial is not flagged for reissue, so the request
                                                // is refused with -8; with Reissue set, a new
                                                // hardware ID is accepted.
                                                errorCode = -8;
                                                break;
                                            }
                                        }

                                        //check Same Email
                                        if (string.Compare(param.CompanyEmail, softSerDtl.CompanyEMail, true) != 0)
                                        {
                                            // A changed email does not fail validation; it only
                                            // forces a new activation code when ActivationStatus
                                            // is 1.
                                            emailChanged = true;
                                        }
                                    }

                                    //Check Product code
                                    if (param.ProductCode != softSerDtl.ProductCode)
                                    {
                                        // Every serial in the request must carry the ProductCode
                                        // the caller sent; one mismatch gives -9.
                                        errorCode = -9;
                                        break;
                                    }

                                    // Overwritten per serial, so the SoftwareID of the last serial
                                    // checked decides which parameter mapping and license project
                                    // serve the whole request.
                                    softwareID = softSerDtl.SoftwareID;                                    
                                }
                            }
                        }
                    }
                }

                // The else branch at the end only reports the validation code with an empty
                // activation code; this branch does the remaining work.
                if (errorCode == 0)
                {
                    //Activation Check
                    if (param.ActivationStatus == 1)
                    {
                        // With ActivationStatus 1, a code is emailed and returned instead of a
                        // license when no serial has a customer yet or the email differs from a
                        // bound one; otherwise processing falls through to license generation as
                        // for any other status.
                        if (!hasCustomer || emailChanged)
                        {
                            // Four bytes from the cryptographic random generator are the source of
                            // the six-digit code.
                            byte[] randomBytes = new byte[4];
                            using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
                            {
                                rng.GetBytes(randomBytes);
                            }
                            // The unsigned value modulo 899999 lies in 0..899998, so the code lies
                            // in 100000..999998 and always has six digits. Example: a value of
                            // 1000000 gives 1000000 % 899999 = 100001 and the code 200001.
                            string activationCode = (100000 + (int)(BitConverter.ToUInt32(randomBytes, 0) % 899999)).ToString();

                            // The code fills placeholder {0} of the HTML body; sendMail sends it
                            // with IsBodyHtml set.
                            string emailBody = string.Format(@"<html>
                                            <body><br/>
                                            Dear Sir/Madam, <br/><br/>
                                            Please use the following code to complete the registration process.<br/>
                                            Activation code: <b> {0}</b><br/><br/>
                                            Regards,<br/>
                                            SOLDEREL SUPPORT TEAM<br/><br/>
                                            This is a system generated message. Please do not reply to this e-mail.
                                            </body>
                                            </html>", activationCode);
                            
                            // sendMail reports failure through its returned string rather than by
                            // throwing, so this path continues and returns the code whether or not
                            // the email went out.
                            string mailstatus = sendMail(param.CompanyEmail, "", "License Activation Code", emailBody, "");

                            // ErrorCode 1 tells the caller an activation code was issued; the same
                            // code is also returned in the response, not only emailed.
                            license.ErrorCode = 1;
                            license.ErrorMessage = "";
                            license.ActivationCode = activationCode.Trim();
                            lstLicResp.Add(license);

                            return lstLicResp;
                        }
                    }

                    //Update Customer Info                        
                    Dictionary<string, string> paramList = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                    // Both maps use case-insensitive keys, so names from the database, the fixed
                    // names below and the serial parameter names match regardless of case;
                    // paramMap turns a name into the parameter ID written with its value.
                    Dictionary<string, int> paramMap = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);

                    // Loads the parameter names defined for the chosen software; each name starts
                    // with an empty value that the merge below fills.
                    DataTable dtParam = DalAdapter.GetTable("select * from LicenseParamMapping left join LicenseParam on LicenseParam.ID=LicenseParamMapping.ParamID" +
                                                                     " where softwareid=" + softwareID);

                    foreach (DataRow row in dtParam.Rows)
                    {
                        // A second mapping row with the same name, including one differing only in
                        // case, makes Add throw; the catch at the end wraps it.
                        paramList.Add(row["Name"].ToString().Trim(), "");
                        paramMap.Add(row["Name"].ToString().Trim(), Convert.ToInt32(row["ID"].ToString().Trim()));
                    }

                    // Company, Version and Serial always come from the request rather than from
                    // stored serial parameters, and are added even when the mapping lacks them.
                    if (paramList.ContainsKey("Company"))
                    {
                        paramList["Company"] = param.CompanyName;
                    }
                    else
                    {
                        paramList.Add("Company", param.CompanyName);
                    }
                    if (paramList.ContainsKey("Version"))
                    {
                        paramList["Version"] = param.Version;
                    }
                    else
                    {
                        paramList.Add("Version", param.Version);
                    }
                    if (paramList.ContainsKey("Serial"))
                    {
                        // Stores the comma-separated string as sent, not the de-duplicated list.
                        paramList["Serial"] = param.SerialNos;
                    }
                    else
                    {
                        paramList.Add("Serial", param.SerialNos);
                    }

                    // Walks the split pieces again and reads each serial's stored parameters to
                    // combine them into one set of license values.
                    foreach (string ser in serials)
                    {
                        if (!ser.Trim().Equals(""))
                        {
                            List<DataContracts.SoftwareParamList> lstSoftParam = softSerBAL.GetParamDetails(ser);

                            // Only names present in the mapping are merged; other stored
                            // parameters are ignored. Empty starting values parse as 0 through
                            // TryParse, so the first numeric value above 0 replaces them.
                            foreach (DataContracts.SoftwareParamList softParam in lstSoftParam)
                            {
                                // Branch keeps the largest count seen. Example: serials with 3 and
                                // 5 give 5; a non-numeric value counts as 0.
                                if (string.Compare(softParam.ParamName, "Branch", true) == 0 && paramList.ContainsKey("Branch"))
                                {
                                    int branchCount = 0;
                                    int newbranchCount = 0;
                                    int.TryParse(paramList["Branch"].Trim(), out branchCount);
                                    int.TryParse(softParam.ParamValue.Trim(), out newbranchCount);
                                    if (newbranchCount > branchCount)
                                    {
                                        paramList["Branch"] = newbranchCount.ToString();
                                    }
                                }
                                else if (string.Compare(softParam.ParamName, "User", true) == 0 && paramList.ContainsKey("User"))
                                {
                                    // User becomes "Unlimited" once any serial, or the merged
                                    // value, says so, and then stays; otherwise the largest count
                                    // wins. Example: 10 and 25 give 25; 10 and Unlimited give
                                    // Unlimited.
                                    if ((string.Compare(softParam.ParamValue.Trim(), "Unlimited", true) == 0) || (string.Compare(paramList["User"].Trim(), "Unlimited", true) == 0))
                                    {
                                        paramList["User"] = "Unlimited";
                                    }
                                    else
                                    {
                                        int usrCount = 0;
                                        int newusrCount = 0;
                                        int.TryParse(paramList["User"].Trim(), out usrCount);
                                        int.TryParse(softParam.ParamValue.Trim(), out newusrCount);
                                        if (newusrCount > usrCount)
                                        {
                                            paramList["User"] = newusrCount.ToString();
                                        }
                                    }
                                }
                                else if (string.Compare(softParam.ParamName, "Type", true) == 0 && paramList.ContainsKey("Type"))
                                {
                                    // Type is taken from each later serial until it reads "E"
                                    // (case-insensitive), and from then on it is kept. Example:
                                    // "S", then "E", then "S" ends as "E".
                                    if (string.Compare(paramList["Type"].Trim(), "E", true) != 0)
                                    {
                                        paramList["Type"] = softParam.ParamValue.ToString();
                                    }
                                }
                                else if (string.Compare(softParam.ParamName, "Reader", true) == 0 && paramList.ContainsKey("Reader"))
                                {
                                    // Reader counts are added across serials rather than maxed.
                                    // Example: 2 and 4 give 6. Elevator and Channel below follow
                                    // the same sum rule.
                                    int readerCount = 0;
                                    int newreaderCount = 0;
                                    int.TryParse(paramList["Reader"].Trim(), out readerCount);
                                    int.TryParse(softParam.ParamValue.Trim(), out newreaderCount);
                                    paramList["Reader"] = (readerCount + newreaderCount).ToString();
                                }                                
                                else if (string.Compare(softParam.ParamName, "Elevator", true) == 0 && paramList.ContainsKey("Elevator"))
                                {
                                    int elevatorCount = 0;
                                    int newelevatorCount = 0;
                                    int.TryParse(paramList["Elevator"].Trim(), out elevatorCount);
                                    int.TryParse(softParam.ParamValue.Trim(), out newelevatorCount);
                                    paramList["Elevator"] = (elevatorCount + newelevatorCount).ToString();
                                }
                                else if (string.Compare(softParam.ParamName, "Channel", true) == 0 && paramList.ContainsKey("Channel"))
                                {
                                    int channelCount = 0;
                                    int newchannelCount = 0;
                                    int.TryParse(paramList["Channel"].Trim(), out channelCount);
                                    int.TryParse(softParam.ParamValue.Trim(), out newchannelCount);
                                    paramList["Channel"] = (channelCount + newchannelCount).ToString();
                                }
                                else if (string.Compare(softParam.ParamName, "UM", true) == 0 && paramList.ContainsKey("UM"))
                                {
                                    // UM, CM, AC, TA, VM, CMS, EM, VAM, AM and SI share one rule:
                                    // a later serial's value replaces the merged one until that
                                    // value is "Y", which then sticks. Example: "N", "Y", "N" ends
                                    // as "Y".
                                    if (string.Compare(paramList["UM"].Trim(), "Y", true) != 0)
                                    {
                                        paramList["UM"] = softParam.ParamValue.ToString();
                                    }
                                }
                                else if (string.Compare(softParam.ParamName, "CM", true) == 0 && paramList.ContainsKey("CM"))
                                {
                                    if (string.Compare(paramList["CM"].Trim(), "Y", true) != 0)
                                    {
                                        paramList["CM"] = softParam.ParamValue.ToString();
                                    }
                                }
                                else if (string.Compare(softParam.ParamName, "AC", true) == 0 && paramList.ContainsKey("AC"))
                                {
                                    if (string.Compare(paramList["AC"].Trim(), "Y", true) != 0)
                                    {
                                        paramList["AC"] = softParam.ParamValue.ToString();
                                    }
                                }
                                else if (string.Compare(softParam.ParamName, "TA", true) == 0 && paramList.ContainsKey("TA"))
                                {
                                    if (string.Compare(paramList["TA"].Trim(), "Y", true) != 0)
                                    {
                                        paramList["TA"] = softParam.ParamValue.ToString();
                                    }
                                }
                                else if (string.Compare(softParam.ParamName, "VM", true) == 0 && paramList.ContainsKey("VM"))
                                {
                                    if (string.Compare(paramList["VM"].Trim(), "Y", true) != 0)
                                    {
                                        paramList["VM"] = softParam.ParamValue.ToString();
                                    }
                                }
                                else if (string.Compare(softParam.ParamName, "CMS", true) == 0 && paramList.ContainsKey("CMS"))
                                {
                                    if (string.Compare(paramList["CMS"].Trim(), "Y", true) != 0)
                                    {
                                        paramList["CMS"] = softParam.ParamValue.ToString();
                                    }
                                }
                                else if (string.Compare(softParam.ParamName, "EM", true) == 0 && paramList.ContainsKey("EM"))
                                {
                                    if (string.Compare(paramList["EM"].Trim(), "Y", true) != 0)
                                    {
                                        paramList["EM"] = softParam.ParamValue.ToString();
                                    }
                                }
                                else if (string.Compare(softParam.ParamName, "VAM", true) == 0 && paramList.ContainsKey("VAM"))
                                {
                                    if (string.Compare(paramList["VAM"].Trim(), "Y", true) != 0)
                                    {
                                        paramList["VAM"] = softParam.ParamValue.ToString();
                                    }
                                }
                                else if (string.Compare(softParam.ParamName, "AM", true) == 0 && paramList.ContainsKey("AM"))
                                {
                                    if (string.Compare(paramList["AM"].Trim(), "Y", true) != 0)
                                    {
                                        paramList["AM"] = softParam.ParamValue.ToString();
                                    }
                                }
                                else if (string.Compare(softParam.ParamName, "SI", true) == 0 && paramList.ContainsKey("SI"))
                                {
                                    if (string.Compare(paramList["SI"].Trim(), "Y", true) != 0)
                                    {
                                        paramList["SI"] = softParam.ParamValue.ToString();
                                    }
                                }
                            }
                        }
                    }

                    //Create License
                    string licensefirst = string.Empty;
                    // value receives the generated license bytes and stays null when generation is
                    // not reached; generateLicense fills both value and licensefirst through ref.
                    byte[] value = null;
                    string projectFile = string.Empty;
                    string licenseFile = string.Empty;

                    // Picks the license project for the chosen software and the merged Version,
                    // which is the version sent in the request; single quotes are doubled so the
                    // text stays inside the SQL literal.
                    DataTable dtProjLic = Data.DalAdapter.GetTable("select * from LicenseProject where softwareID=" + softwareID + " and Version='" +
                                                            paramList["Version"].Trim().Replace("'", "''") + "'");
                    // No project row for this software and version gives -11, the same code as a
                    // missing project file.
                    if (dtProjLic.Rows.Count == 0)
                    {
                        errorCode = -11;
                    }
                    else
                    {
                        // If several rows match, the last one's file names are used.
                        foreach (DataRow row in dtProjLic.Rows)
                        {
                            projectFile = row["ProjectFile"].ToString().Trim();
                            licenseFile = row["LicenseFileName"].ToString().Trim();
                        }

                        // Both names must be present; either one blank gives -12 and skips
                        // generation.
                        if (!licenseFile.Trim().Equals("") && !projectFile.Trim().Equals(""))
                        {
                            // Project files are looked up in a "ProjectFile" folder beside the
                            // running assembly, not in the working directory.
                            string projectFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(
                            System.Reflection.Assembly.GetExecutingAssembly().Location), "ProjectFile", projectFile);

                            if (System.IO.File.Exists(projectFilePath))
                            {
                                // Receives the hardware ID and the merged parameter map and
                                // returns the license through the two ref arguments; an exception
                                // it throws ends in the catch below.
                                SOLDEREL.LicenseManager.LicenseGenerator.generateLicense(projectFilePath, licenseFile, param.HWID,
                                                                                        paramList, ref licensefirst, ref value);
                            }
                            else
                            {
                                errorCode = -11;
                            }
                        }
                        else
                        {
                            errorCode = -12;
                        }
                    }

                    // Database writes happen only after a license was generated, so any failure
                    // above leaves customer and license rows untouched.
                    if (errorCode == 0)
                    {
                        //Update software param list
                        DataTable dtParamList = new DataTable("ParamList");
                        // One row per merged parameter, holding software ID, parameter ID and
                        // value, passed to UpdateCustomer as a table.
                        dtParamList.Columns.Add("SoftwareID");
                        dtParamList.Columns.Add("ParamID");
                        dtParamList.Columns.Add("ParamValue");

                        foreach (string key in paramList.Keys)
                        {
                            DataRow drParamList = dtParamList.NewRow();
                            drParamList["SoftwareID"] = softwareID;
                            // Every key in paramList needs an entry in paramMap; a Company,
                            // Version or Serial key added above without a mapping row makes this
                            // indexer throw KeyNotFoundException, which the catch wraps.
                            drParamList["ParamID"] = paramMap[key];
                            drParamList["ParamValue"] = paramList[key];
                            dtParamList.Rows.Add(drParamList);
                        }

                        // Passes the customer ID found during validation (0 when no serial was
                        // bound) with the request's company details; the result is a string split
                        // on '#'.
                        string resultCode = DalAdapter.UpdateCustomer(softwareID, custID, param.CompanyEmail,
                                                                                    param.CompanyName, param.CompanyAddress,
                                                                                    param.CompanyContact, param.CompanyPhone1,
                                                                                    param.CompanyPhone2, param.ModifiedBy,
                                                                                    dtParamList);

                        // A first part of "0" means success, and the second part is the customer
                        // ID used from then on; any other first part means failure, with the
                        // second part read as the error code. A result without '#' makes
                        // Split(...)[1] throw.
                        if (resultCode.Split('#')[0].Trim().Equals("0"))
                        {
                            // If the second part is not a number, TryParse leaves custID at 0.
                            long.TryParse(resultCode.Split('#')[1].Trim(), out custID);

                            //Update License Log
                            foreach (long ser in lstSerialID)
                            {
                                // Each validated serial ID is logged with the request's SI
                                // details, version and hardware ID, all against the customer ID
                                // just returned.
                                resultCode = DalAdapter.UpdateLicense(ser, softwareID, custID, param.SIEmail,
                                                                                        param.SIName, param.SIContact, param.SIPhone1,
                                                                                        param.SIPhone2, param.ModifiedBy,
                                                                                        param.Version, param.HWID);

                                // The whole trimmed result is read as the error code; a
                                // non-numeric result parses as 0 and the loop moves on.
                                int.TryParse(resultCode.Trim(), out errorCode);

                                // Stops at the first serial whose update fails; serials updated
                                // before it stay updated.
                                if (errorCode != 0)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // TryParse leaves errorCode at 0 if the second part is not a number.
                            int.TryParse(resultCode.Split('#')[1].Trim(), out errorCode);
                        }
                    }

                    //Preparing output
                    license.ErrorCode = errorCode;
                    // LicenseData and LicenseFileName are set on this path whatever errorCode
                    // ended as; if generation was not reached, LicenseData is null.
                    license.ErrorMessage = GetErrorMessage(errorCode);
                    license.LicenseData = value;
                    license.LicenseFileName = licenseFile;
                    lstLicResp.Add(license);
                }
                else
                {
                    // Validation failed, so no license fields are set; only the code, its text and
                    // an empty activation code are returned.
                    license.ErrorCode = errorCode;
                    license.ErrorMessage = GetErrorMessage(errorCode);
                    license.ActivationCode = "";
                    lstLicResp.Add(license);
                }

                return lstLicResp;
            }
            catch (Exception ex)
            {
                // Any exception in the steps above is replaced by a new one carrying only the
                // original message after this prefix; its type and stack trace are not kept.
                throw new Exception("LicenseProcessValidation.ValidateLicenseParam: " + ex.Message);
            }

        }

        /// <summary>
        /// Client-side counterpart of ValidateServerLicenseParam. It always checks the service mode
        /// and treats SerialNos as one serial without splitting on commas. It does not check
        /// CompanyAddress or the SI fields, has no activation-code step, and can tie an unbound
        /// serial to an existing customer by company name. The merge adds Level and covers fewer
        /// Y-valued parameters; generation and database writes match the server path.
        /// </summary>
        internal List<DataContracts.LicenseResponse> ValidateClientLicenseParam(DataContracts.LicenseInfo param)
        {
            try
            {
                DataContracts.LicenseResponse license = new DataContracts.LicenseResponse();
                SoftwareSerialBAL softSerBAL = new SoftwareSerialBAL();
                int errorCode = 0;
                List<DataContracts.LicenseResponse> lstLicResp = new List<DataContracts.LicenseResponse>();

                //Check Service Status
                List<DataContracts.ServiceStatus> lstServStat = CheckServiceStatus();
                // Same gate as on the server path, but unconditional: ModifiedBy is not consulted
                // here.
                int serMode = 1;
                string serMsg = string.Empty;

                foreach (DataContracts.ServiceStatus servStat in lstServStat)
                {
                    serMode = servStat.ServiceMode;
                    serMsg = servStat.StatusMessage;
                }

                if (serMode != 1)
                {
                    license.ErrorCode = serMode;
                    license.ErrorMessage = serMsg;
                    license.ActivationCode = "";
                    lstLicResp.Add(license);

                    return lstLicResp;
                }

                //Check for empty params
                if (param.SerialNos.Trim().Equals(""))
                {
                    // As on the server path the last failing check wins; here there are five
                    // checks and no -6 or -15.
                    errorCode = -1;
                }
                if (param.HWID.Trim().Equals(""))
                {
                    errorCode = -2;
                }
                if (param.CompanyEmail.Trim().Equals(""))
                {
                    errorCode = -3;
                }
                if (param.CompanyName.Trim().Equals(""))
                {
                    errorCode = -4;
                }
                if (param.Version.Trim().Equals(""))
                {
                    errorCode = -5;
                }                

                //Check validity of Serial Number & get product details
                int softwareID = 0;
                // Set from the bound serial or, for an unbound one, from the customer lookup by
                // company name below.
                long custID = 0;
                // Holds at most one ID, since only one serial is looked up.
                List<long> lstSerialID = new List<long>();

                //Sequential validation
                if (!param.SerialNos.Trim().Equals(""))
                {
                    // The whole SerialNos value is the lookup key, so a comma-separated list is
                    // looked up as a single serial.
                    List<DataContracts.SoftwareSerialDetails> lstSoftSerDtl = softSerBAL.GetSerialDetails(param.SerialNos);

                    // Unlike the server loop there is no break here; the else branch is simply
                    // skipped.
                    if (lstSoftSerDtl.Count == 0 || lstSoftSerDtl.Count > 1)
                    {
                        errorCode = -7;
                    }
                    else
                    {
                        // Iterates the single returned row, so the breaks below just end this loop
                        // with errorCode set.
                        foreach (DataContracts.SoftwareSerialDetails softSerDtl in lstSoftSerDtl)
                        {
                            lstSerialID.Add(softSerDtl.SerialID);

                            //Check StopLicense
                            if (softSerDtl.StopLicense)
                            {
                                errorCode = -10;
                                break;
                            }

                            //Check Customer Id
                            if (softSerDtl.CustomerID != null)
                            {
                                // A bound serial must match the hardware ID unless flagged for
                                // reissue; the company email is not compared on this path.
                                custID = (long)softSerDtl.CustomerID;

                                //Check License is same HWID
                                if (string.Compare(param.HWID, softSerDtl.HWID, true) != 0)
                                {
                                    //reissue check
                                    if (!softSerDtl.Reissue)
                                    {
                                        errorCode = -8;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // An unbound serial is tied to an existing customer with exactly
                                // this company name; single quotes are doubled to keep the name
                                // inside the SQL literal.
                                DataTable dtCustID = Data.DalAdapter.GetTable("select * from SWCustomer where CompanyName='" + param.CompanyName.Replace("'", "''") + "';");

                                if (dtCustID.Rows.Count == 0)
                                {
                                    // The company must already exist in SWCustomer; no matching
                                    // row gives -16.
                                    errorCode = -16;
                                    break;
                                }

                                foreach (DataRow row in dtCustID.Rows)
                                {
                                    // With several matching rows the last one's CustomerID is
                                    // used; a non-numeric value leaves custID at 0.
                                    long.TryParse(row["CustomerID"].ToString().Trim(), out custID);
                                }
                            }

                            //Check Product code
                            if (param.ProductCode != softSerDtl.ProductCode)
                            {
                                // Same product-family check as on the server path: -9 when the
                                // code differs.
                                errorCode = -9;
                                break;
                            }

                            // The single serial decides the software, so the mapping and project
                            // lookups use its SoftwareID.
                            softwareID = softSerDtl.SoftwareID;
                        }
                    }
                }

                // Entered only when every check passed, so softwareID has been taken from the
                // serial by now.
                if (errorCode == 0)
                {
                    //Update Customer Info                        
                    Dictionary<string, string> paramList = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);
                    Dictionary<string, int> paramMap = new Dictionary<string, int>(StringComparer.InvariantCultureIgnoreCase);

                     // Same mapping load as on the server path: names start empty and paramMap
                     // records their IDs.
                     DataTable dtParam = DalAdapter.GetTable("select * from LicenseParamMapping left join LicenseParam on LicenseParam.ID=LicenseParamMapping.ParamID" +
                                                                     " where softwareid=" + softwareID);

                    foreach (DataRow row in dtParam.Rows)
                    {
                        paramList.Add(row["Name"].ToString().Trim(), "");
                        paramMap.Add(row["Name"].ToString().Trim(), Convert.ToInt32(row["ID"].ToString().Trim()));
                    }

                    if (paramList.ContainsKey("Company"))
                    {
                        paramList["Company"] = param.CompanyName;
                    }
                    else
                    {
                        paramList.Add("Company", param.CompanyName);
                    }
                    if (paramList.ContainsKey("Version"))
                    {
                        paramList["Version"] = param.Version;
                    }
                    else
                    {
                        paramList.Add("Version", param.Version);
                    }
                    if (paramList.ContainsKey("Serial"))
                    {
                        paramList["Serial"] = param.SerialNos;
                    }
                    else
                    {
                        paramList.Add("Serial", param.SerialNos);
                    }

                    // Always true here, since a blank SerialNos set -1 and kept this block from
                    // running; the stored parameters of the one serial are read.
                    if (!param.SerialNos.Trim().Equals(""))
                    {
                        List<DataContracts.SoftwareParamList> lstSoftParam = softSerBAL.GetParamDetails(param.SerialNos);

                        // With one serial, the rules below mostly copy each mapped value, though
                        // numeric ones pass through int parsing, so a non-numeric Reader value is
                        // stored as "0".
                        foreach (DataContracts.SoftwareParamList softParam in lstSoftParam)
                        {
                            if (string.Compare(softParam.ParamName, "Branch", true) == 0 && paramList.ContainsKey("Branch"))
                            {
                                int branchCount = 0;
                                int newbranchCount = 0;
                                int.TryParse(paramList["Branch"].Trim(), out branchCount);
                                int.TryParse(softParam.ParamValue.Trim(), out newbranchCount);
                                if (newbranchCount > branchCount)
                                {
                                    paramList["Branch"] = newbranchCount.ToString();
                                }
                            }
                            else if (string.Compare(softParam.ParamName, "User", true) == 0 && paramList.ContainsKey("User"))
                            {
                                if ((string.Compare(softParam.ParamValue.Trim(), "Unlimited", true) == 0) || (string.Compare(paramList["User"].Trim(), "Unlimited", true) == 0))
                                {
                                    paramList["User"] = "Unlimited";
                                }
                                else
                                {
                                    int usrCount = 0;
                                    int newusrCount = 0;
                                    int.TryParse(paramList["User"].Trim(), out usrCount);
                                    int.TryParse(softParam.ParamValue.Trim(), out newusrCount);
                                    if (newusrCount > usrCount)
                                    {
                                        paramList["User"] = newusrCount.ToString();
                                    }
                                }
                            }
                            else if (string.Compare(softParam.ParamName, "Type", true) == 0 && paramList.ContainsKey("Type"))
                            {
                                if (string.Compare(paramList["Type"].Trim(), "E", true) != 0)
                                {
                                    paramList["Type"] = softParam.ParamValue.ToString();
                                }
                            }
                            else if (string.Compare(softParam.ParamName, "Level", true) == 0 && paramList.ContainsKey("Level"))
                            {
                                // Level follows the sticky rule with "Enterprise" as the value
                                // that, once merged, is kept against later rows.
                                if (string.Compare(paramList["Level"].Trim(), "Enterprise", true) != 0)
                                {
                                    paramList["Level"] = softParam.ParamValue.ToString();
                                }
                            }
                            else if (string.Compare(softParam.ParamName, "Reader", true) == 0 && paramList.ContainsKey("Reader"))
                            {
                                // Reader, Elevator and Channel are summed as on the server path.
                                int readerCount = 0;
                                int newreaderCount = 0;
                                int.TryParse(paramList["Reader"].Trim(), out readerCount);
                                int.TryParse(softParam.ParamValue.Trim(), out newreaderCount);
                                paramList["Reader"] = (readerCount + newreaderCount).ToString();
                            }
                            else if (string.Compare(softParam.ParamName, "Elevator", true) == 0 && paramList.ContainsKey("Elevator"))
                            {
                                int elevatorCount = 0;
                                int newelevatorCount = 0;
                                int.TryParse(paramList["Elevator"].Trim(), out elevatorCount);
                                int.TryParse(softParam.ParamValue.Trim(), out newelevatorCount);
                                paramList["Elevator"] = (elevatorCount + newelevatorCount).ToString();
                            }
                            else if (string.Compare(softParam.ParamName, "Channel", true) == 0 && paramList.ContainsKey("Channel"))
                            {
                                int channelCount = 0;
                                int newchannelCount = 0;
                                int.TryParse(paramList["Channel"].Trim(), out channelCount);
                                int.TryParse(softParam.ParamValue.Trim(), out newchannelCount);
                                paramList["Channel"] = (channelCount + newchannelCount).ToString();
                            }
                            else if (string.Compare(softParam.ParamName, "UM", true) == 0 && paramList.ContainsKey("UM"))
                            {
                                // These parameters stick at "Y" as on the server path; VAM, AM and
                                // SI are not merged here.
                                if (string.Compare(paramList["UM"].Trim(), "Y", true) != 0)
                                {
                                    paramList["UM"] = softParam.ParamValue.ToString();
                                }
                            }
                            else if (string.Compare(softParam.ParamName, "CM", true) == 0 && paramList.ContainsKey("CM"))
                            {
                                if (string.Compare(paramList["CM"].Trim(), "Y", true) != 0)
                                {
                                    paramList["CM"] = softParam.ParamValue.ToString();
                                }
                            }
                            else if (string.Compare(softParam.ParamName, "AC", true) == 0 && paramList.ContainsKey("AC"))
                            {
                                if (string.Compare(paramList["AC"].Trim(), "Y", true) != 0)
                                {
                                    paramList["AC"] = softParam.ParamValue.ToString();
                                }
                            }
                            else if (string.Compare(softParam.ParamName, "TA", true) == 0 && paramList.ContainsKey("TA"))
                            {
                                if (string.Compare(paramList["TA"].Trim(), "Y", true) != 0)
                                {
                                    paramList["TA"] = softParam.ParamValue.ToString();
                                }
                            }
                            else if (string.Compare(softParam.ParamName, "VM", true) == 0 && paramList.ContainsKey("VM"))
                            {
                                if (string.Compare(paramList["VM"].Trim(), "Y", true) != 0)
                                {
                                    paramList["VM"] = softParam.ParamValue.ToString();
                                }
                            }
                            else if (string.Compare(softParam.ParamName, "CMS", true) == 0 && paramList.ContainsKey("CMS"))
                            {
                                if (string.Compare(paramList["CMS"].Trim(), "Y", true) != 0)
                                {
                                    paramList["CMS"] = softParam.ParamValue.ToString();
                                }
                            }
                            else if (string.Compare(softParam.ParamName, "EM", true) == 0 && paramList.ContainsKey("EM"))
                            {
                                if (string.Compare(paramList["EM"].Trim(), "Y", true) != 0)
                                {
                                    paramList["EM"] = softParam.ParamValue.ToString();
                                }
                            }
                        }
                    }

                    //Create License
                    string licensefirst = string.Empty;
                    byte[] value = null;
                    string projectFile = string.Empty;
                    string licenseFile = string.Empty;

                    // Same project lookup as on the server path, keyed on this serial's software
                    // and the requested version.
                    DataTable dtProjLic = Data.DalAdapter.GetTable("select * from LicenseProject where softwareID=" + softwareID + " and Version='" +
                                                            paramList["Version"].Trim().Replace("'", "''") + "'");
                    if (dtProjLic.Rows.Count == 0)
                    {
                        errorCode = -11;
                    }
                    else
                    {
                        foreach (DataRow row in dtProjLic.Rows)
                        {
                            projectFile = row["ProjectFile"].ToString().Trim();
                            licenseFile = row["LicenseFileName"].ToString().Trim();
                        }

                        // -12 for a blank file name, and -11 for no row or a missing file, as on
                        // the server path.
                        if (!licenseFile.Trim().Equals("") && !projectFile.Trim().Equals(""))
                        {
                            string projectFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(
                            System.Reflection.Assembly.GetExecutingAssembly().Location), "ProjectFile", projectFile);

                            if (System.IO.File.Exists(projectFilePath))
                            {
                                SOLDEREL.LicenseManager.LicenseGenerator.generateLicense(projectFilePath, licenseFile, param.HWID,
                                                                                        paramList, ref licensefirst, ref value);
                            }
                            else
                            {
                                errorCode = -11;
                            }
                        }
                        else
                        {
                            errorCode = -12;
                        }
                    }

                    // Writes only after successful generation; the parameter table and the
                    // customer and license updates mirror the server path.
                    if (errorCode == 0)
                    {
                        //Update software param list
                        DataTable dtParamList = new DataTable("ParamList");
                        dtParamList.Columns.Add("SoftwareID");
                        dtParamList.Columns.Add("ParamID");
                        dtParamList.Columns.Add("ParamValue");

                        foreach (string key in paramList.Keys)
                        {
                            DataRow drParamList = dtParamList.NewRow();
                            drParamList["SoftwareID"] = softwareID;
                            drParamList["ParamID"] = paramMap[key];
                            drParamList["ParamValue"] = paramList[key];
                            dtParamList.Rows.Add(drParamList);
                        }


                        // custID here may come from the company-name lookup rather than from the
                        // serial itself.
                        string resultCode = DalAdapter.UpdateCustomer(softwareID, custID, param.CompanyEmail,
                                                                                    param.CompanyName, param.CompanyAddress,
                                                                                    param.CompanyContact, param.CompanyPhone1,
                                                                                    param.CompanyPhone2, param.ModifiedBy,
                                                                                    dtParamList);

                        // Same "code#value" result convention as on the server path.
                        if (resultCode.Split('#')[0].Trim().Equals("0"))
                        {
                            long.TryParse(resultCode.Split('#')[1].Trim(), out custID);

                            //Update License Log
                            foreach (long ser in lstSerialID)
                            {
                                // Runs at most once, for the single serial ID.
                                resultCode = DalAdapter.UpdateLicense(ser, softwareID, custID, param.SIEmail,
                                                                                        param.SIName, param.SIContact, param.SIPhone1,
                                                                                        param.SIPhone2, param.ModifiedBy,
                                                                                        param.Version, param.HWID);

                                int.TryParse(resultCode.Trim(), out errorCode);

                                if (errorCode != 0)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            int.TryParse(resultCode.Split('#')[1].Trim(), out errorCode);
                        }
                    }

                    //Preparing output
                    license.ErrorCode = errorCode;
                    // Response fields are filled the same way as on the server path.
                    license.ErrorMessage = GetErrorMessage(errorCode);
                    license.LicenseData = value;
                    license.LicenseFileName = licenseFile;
                    lstLicResp.Add(license);
                }
                else
                {
                    license.ErrorCode = errorCode;
                    license.ErrorMessage = GetErrorMessage(errorCode);
                    license.ActivationCode = "";
                    lstLicResp.Add(license);
                }

                return lstLicResp;
            }
            catch (Exception ex)
            {
                // The prefix is the same as the server path's, so the message alone does not tell
                // which entry point failed.
                throw new Exception("LicenseProcessValidation.ValidateLicenseParam: " + ex.Message);
            }

        }
        
        /// <summary>
        /// Standalone check that returns an int instead of a response. It stops at the first blank
        /// field in the order -1 to -6, then returns -7 if any non-blank comma-separated serial
        /// lacks exactly one SWSerial row, and 0 otherwise. It does no service check and writes
        /// nothing.
        /// </summary>
        internal int ValidateClientLicenseParam1(DataContracts.LicenseInfo param)
        {
            try
            {
                int errorCode = 0;

                //Check for empty params
                if (param.SerialNos.Trim().Equals(""))
                {
                    // Returns at once, so unlike the other two methods the first blank field in
                    // this order decides the code.
                    return (-1);
                }
                if (param.HWID.Trim().Equals(""))
                {
                    return (-2);
                }
                if (param.CompanyEmail.Trim().Equals(""))
                {
                    return (-3);
                }
                if (param.CompanyName.Trim().Equals(""))
                {
                    return (-4);
                }
                if (param.Version.Trim().Equals(""))
                {
                    return (-5);
                }
                if (param.CompanyAddress.Trim().Equals(""))
                {
                    return (-6);
                }

                //Check validity of Serial Numbers
                string[] serials = param.SerialNos.Trim().Split(',');
                // Repeated serials are queried again; blank pieces are skipped.
                foreach (string ser in serials)
                {
                    if (!ser.Trim().Equals(""))
                    {
                        // Matches SWSerial.CDSerial exactly; single quotes are doubled to keep the
                        // value inside the SQL literal.
                        DataTable dtSerial = DalAdapter.GetTable("select * from SWSerial where CDSerial='" + ser.Replace("'", "''") + "';");

                        // Zero rows or more than one both count as invalid; the first such serial
                        // ends the loop with -7.
                        if (dtSerial.Rows.Count == 0 || dtSerial.Rows.Count > 1)
                        {
                            errorCode = -7;
                            break;
                        }
                    }
                }

                return errorCode;
            }
            catch (Exception ex)
            {
                throw new Exception("LicenseProcessValidation.ValidateLicenseParam: " + ex.Message);
            }

        }

        /// <summary>
        /// Turns the codes set by the validation methods and returned by the database calls into
        /// text; codes without a case, such as -13 or 1, come back as "Error code (n)".
        /// </summary>
        internal string GetErrorMessage(int errorCode)
        {
            string msg = string.Empty;

            switch (errorCode)
            {
                // 0 means success and gets an empty message.
                case 0: msg = ""; break;
                case -1: msg = "Serial number is missing or invalid"; break;
                case -2: msg = "Hardware ID is missing or invalid"; break;
                case -3: msg = "Company email is missing or invalid"; break;
                case -4: msg = "Company name is missing or invalid"; break;
                case -5: msg = "Software version is missing or invalid"; break;
                case -6: msg = "Company address is missing or invalid"; break;
                case -7: msg = "Invalid serial number"; break;
                case -8: msg = "Serial number already issued to another system. Please contact SOLDEREL support team."; break;
                case -9: msg = "Serial number belongs to different product family"; break;
                case -10: msg = "Serial number disabled. Please contact SOLDEREL support team."; break;
                case -11: msg = "License project file missing."; break;
                case -12: msg = "License/Project file name missing."; break;
                case -14: msg = "Company name already registered"; break;
                case -15: msg = "Invalid SI info"; break;
                case -16: msg = "Company not registered"; break;
                // Example: -13 gives "Error code (-13)".
                default: msg = "Error code (" + errorCode + ")"; break;
            }

            return msg;
        }

        /// <summary>
        /// Sends one high-priority HTML email through the SMTP server configured in app settings
        /// and reports the outcome as text: "Success", or the message of the exception that stopped
        /// it. It does not throw; every failure, including a missing setting, comes back as the
        /// returned string.
        /// </summary>
        internal string sendMail(string mailTo, string cc, string subject, string body, string attachment)
        {
            try
            {
                string SMTPName = string.Empty;
                string ManagerMailID = string.Empty;
                string ManagerPassword = string.Empty;
                // Used when the Port setting is not a number or is 0; TryParse sets portno to 0 on
                // failure, and the check after it restores this default.
                int portno = 587;//465, 587
                // In milliseconds: 1200000 is 20 minutes, the fallback when TimeOut is not a
                // number or is 0.
                int timeOut = 1200000;
                bool enableSSL = false;

                // A missing key gives null, and Trim on it throws into the outer catch, so Port,
                // TimeOut, SMTPName, MailID, PWD and EnableSSL must all be present.
                int.TryParse(System.Configuration.ConfigurationManager.AppSettings["Port"].Trim(), out portno);
                if (portno == 0)
                {
                    portno = 587;
                }

                int.TryParse(System.Configuration.ConfigurationManager.AppSettings["TimeOut"].Trim(), out timeOut);
                if (timeOut == 0)
                {
                    timeOut = 1200000;
                }

                SMTPName = System.Configuration.ConfigurationManager.AppSettings["SMTPName"].Trim();
                ManagerMailID = System.Configuration.ConfigurationManager.AppSettings["MailID"].Trim();
                // The stored PWD setting is passed through Data.Crypto.Decrypt before being used
                // as the SMTP credential.
                ManagerPassword = Data.Crypto.Decrypt(System.Configuration.ConfigurationManager.AppSettings["PWD"].Trim());
                // An unparsable EnableSSL value leaves SSL off.
                bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["EnableSSL"].Trim(), out enableSSL);

                System.Net.Mail.MailMessage objMail = new System.Net.Mail.MailMessage();
                objMail.From = new System.Net.Mail.MailAddress(ManagerMailID);
                // mailTo must be a valid address; an empty or malformed one throws here and is
                // returned as the message by the outer catch.
                objMail.To.Add(mailTo);
                // An empty cc adds no copy recipient; the activation path passes "" to skip it.
                if (!cc.Trim().Equals(""))
                {
                    objMail.CC.Add(cc);
                }
                objMail.Subject = subject;
                objMail.Body = body;
                objMail.IsBodyHtml = true;
                objMail.Priority = System.Net.Mail.MailPriority.High;

                System.Net.Mail.SmtpClient smtpClient = new System.Net.Mail.SmtpClient(SMTPName);
                smtpClient.Port = portno;
                smtpClient.Timeout = timeOut;
                smtpClient.EnableSsl = enableSSL;
                smtpClient.Credentials = new System.Net.NetworkCredential(ManagerMailID, ManagerPassword);

                // attachment is a file path; an empty string sends no attachment.
                if (!attachment.Trim().Equals(""))
                {
                    System.Net.Mail.Attachment attachmentFile = new System.Net.Mail.Attachment(attachment);
                    objMail.Attachments.Add(attachmentFile);
                }

                // Sending is tried up to three times back to back with no delay; only the third
                // failure's message is returned.
                try
                {
                    smtpClient.Send(objMail);
                }
                catch (Exception)
                {
                    try
                    {
                        smtpClient.Send(objMail);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            smtpClient.Send(objMail);
                        }
                        catch (Exception ex)
                        {
                            // Returned rather than thrown, so callers must compare the result with
                            // "Success" themselves.
                            return ex.Message;
                        }
                    }
                }

                // Reached as soon as any of the three attempts succeeds.
                return "Success";
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        /// <summary>
        /// Reads the ServiceMode setting and wraps it, with a user-facing message, in a one-element
        /// list; mode 1 means requests are accepted, and both entry points treat any other value as
        /// a refusal and pass it back as ErrorCode.
        /// </summary>
        internal List<DataContracts.ServiceStatus> CheckServiceStatus()
        {
            // The one status object added to the list on both the normal and the error path.
            DataContracts.ServiceStatus serviceStatus = new DataContracts.ServiceStatus();
            List<DataContracts.ServiceStatus> serviceStatuses = new List<DataContracts.ServiceStatus>();

            try
            {
                // Stays 0 if the setting is not an integer, which selects the maintenance message.
                int serviceMode = 0;
                string statusMsg = string.Empty;

                int.TryParse(System.Configuration.ConfigurationManager.AppSettings["ServiceMode"].Trim(), out serviceMode);

                // 0 maps to the maintenance text, 1 to no text, and any other value to a generic
                // unavailability text.
                switch (serviceMode)
                {
                    case 0: statusMsg = "Due to maintenance, license server is temporarily unavailable. Please contact SOLDEREL support team."; break;
                    case 1: statusMsg = ""; break;
                    default: statusMsg = "License server is temporarily unavailable. Please contact SOLDEREL support team"; break;
                }

                serviceStatus.ServiceMode = serviceMode;
                serviceStatus.StatusMessage = statusMsg;
                serviceStatuses.Add(serviceStatus);

                return serviceStatuses;
            }
            catch (Exception ex)
            {
                // A missing ServiceMode key makes Trim throw; the result is mode -1 with the
                // exception text as message, so callers refuse the request instead of failing.
                serviceStatus.ServiceMode = -1;
                serviceStatus.StatusMessage = ex.Message;
                serviceStatuses.Add(serviceStatus);

                return serviceStatuses;
            }

        }




    }
}
