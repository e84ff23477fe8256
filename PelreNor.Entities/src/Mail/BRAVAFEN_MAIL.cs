using PelreNor.Exception;
using PelreNor.Utilities.Logger;
using PelreNor.Utilities.Text;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Text.RegularExpressions;

namespace PelreNor.Entities.Mail
{
    /// <summary>
    /// class for sending e-mails
    /// </summary>
    public class BRAVAFEN_MAIL
    {
        /// <summary>
        /// email sent event
        /// </summary>
        public delegate void BRAVAFENMailSentHandler(string sEmail);

        /// <summary>
        /// email send error event
        /// </summary>
        public delegate void BRAVAFENMailFailedHandler(string sEmail, System.Exception excError);

        /// <summary>
        /// regular expresion for image searches
        /// </summary>
        private const string CONST_S_IMAGE_REGEX_DOUBLE_QUOTE = "(?<prefix><img[^>]*src=\")(?<url>[^\"]*)(?<sufix>\"[^>]*>)";

        private const string CONST_S_TD_BACKGROUND_IMAGE_REGEX_DOUBLE_QUOTE = "(?<prefix><td[^>]*background=\")(?<url>[^\"]*)(?<sufix>\"[^>]*>)";

        private const string CONST_S_VFILL_IMAGE_REGEX_DOUBLE_QUOTE = "(?<prefix><v:fill[^>]*src=\")(?<url>[^\"]*)(?<sufix>\"[^>]*>)";

        /// <summary>
        /// regular expresion for image searches
        /// </summary>
        private const string CONST_S_IMAGE_REGEX_SINGLE_QUOTE = "(?<prefix><img[^>]*src=')(?<url>[^']*)(?<sufix>'[^>]*>)";

        private const string CONST_S_IMAGE_REGEX_PREFIX = "prefix";

        private const string CONST_S_IMAGE_REGEX_URL = "url";

        private const string CONST_S_IMAGE_REGEX_SUFIX = "sufix";

        private const char CONST_C_SEPARATOR = '>';

        private const string CONST_S_V2_PREFIX = "V2:";

        private const string CONST_S_V2_LIST_KEY_PREFIX = "LST:";

        private const string CONST_S_V2_GROUP_KEY_PREFIX = "GRP:";

        private const string CONST_S_V1_LIST_GROUP_KEY_PREFIX = "LST_GRP_";

        private const string CONST_S_V1_LIST_KEY_PREFIX = "LST_";

        /// <summary>
        /// constructs the object
        /// </summary>
        public BRAVAFEN_MAIL()
        {
            InitializeAttributes();
        }

        /// <summary>
        /// constructs the object using a mail body from the file
        /// </summary>
        /// <param name="sMailContentFileName">mail body file name</param>
        public BRAVAFEN_MAIL(string sMailContentFileName)
        {
            InitializeAttributes();
            LoadBodyFromFile(sMailContentFileName);
        }

        /// <summary>
        /// constructs the object
        /// </summary>
        /// <param name="sHtmlFile">html file name</param>
        /// <param name="sPlainTextFile">plain text file name</param>
        public BRAVAFEN_MAIL(string sHtmlFile, string sPlainTextFile)
        {
            InitializeAttributes();
            LoadBodyFromFile(sHtmlFile);
            _sAlternateBody = GetFileContents(GetRealPath(sPlainTextFile));
        }

        private void LoadBodyFromFile(string sMailContentFileName)
        {
            _sFullPath = GetRealPath(sMailContentFileName);
            _sBody = GetFileContents(_sFullPath);
            _objFullPathUri = new Uri(Path.GetFullPath(_sFullPath));
            _objParentPathUri = new Uri(_objFullPathUri.AbsoluteUri.Remove(_objFullPathUri.AbsoluteUri.Length - _objFullPathUri.Segments.Last().Length));
            // Relative image sources then resolve against the body file's location and not against
            // the working directory.
            _evGetUriFromPath = new Func<string, Uri>(GetImageUri);
        }

        private static string GetRealPath(string sFileName)
        {
            string sPathToFile = null;

            // A path that exists as given wins. Otherwise the name is taken relative to the static
            // default folder, which must already be set through SetDefaultValues.
            if (File.Exists(sFileName))
            {
                sPathToFile = sFileName;
            }
            else
            {
                sPathToFile = Path.Combine(DEFAULT_EMAIL_PATH, sFileName);
            }

            return sPathToFile;
        }

        private static string GetFileContents(string sPath)
        {
            using (TextReader objTextReader = new StreamReader(sPath))
            {
                string sFileContents = objTextReader.ReadToEnd();
                objTextReader.Close();
                return sFileContents;
            }
        }

        /// <summary>
        /// necessary initializations
        /// </summary>
        private void InitializeAttributes()
        {
            this._lstParameters = new List<BRAVAFEN_MAIL_PARAMETER>();
            this._lstRecipient = new List<BRAVAFENMailPerson>();
            this._sEmailFrom = "";
            this._sNameFrom = "";
            this._sEmailTo = "";
            this._sNameTo = "";
            this._sCarbonCopy = "";
            this._sBlindCarbonCopy = "";
            this._sSubject = "";
            this._bIsHtmlEmail = true;
            this._bAttachImages = false;
            this._sBody = "";
            this._sSMTPServer = DEFAULT_SMTP_SERVER;
            this._sSMTPLogin = DEFAULT_SMTP_LOGIN;
            this._sSMTPPass = DEFAULT_SMTP_PASS;
            this._bSMTPUseSSL = DEFAULT_SMTP_USE_SSL;
            this._iSMTPPort = DEFAULT_SMTP_PORT;

            //DEFAULT GET IMAGE URI INSTANCE
            this._evGetUriFromPath = (string sPath) => new Uri(sPath);
        }

        /// <summary>
        /// adds an attachment filter
        /// </summary>
        /// <param name="sAttachmentFilter">attachment filter</param>
        public void AddImageAttachmentFilter(string sAttachmentFilter)
        {
            this._lstImageAttachementFilters.Add(sAttachmentFilter);
        }

        /// <summary>
        /// removes an attachment filter
        /// </summary>
        /// <param name="sAttachmentFilter">attachment filter</param>
        public void RemoveImageAttachmentFilter(string sAttachmentFilter)
        {
            this._lstImageAttachementFilters.Remove(sAttachmentFilter);
        }

        /// <summary>
        /// if it has an attachment filter
        /// </summary>
        /// <returns>true if it has, false if not</returns>
        public bool HasImageAttachmentFilter()
        {
            return this._lstImageAttachementFilters.Count > 0;
        }

        /// <summary>
        /// add a file attachment
        /// </summary>
        /// <param name="sAttachmentPath">attachment file path</param>
        public void AddAttachement(string sAttachmentPath)
        {
            this._lstAttachementPath.Add(sAttachmentPath);
        }

        /// <summary>
        /// removes an attachment
        /// </summary>
        /// <param name="sAttachmentPath">attachment file path</param>
        public void RemoveAttachement(string sAttachmentPath)
        {
            this._lstAttachementPath.Remove(sAttachmentPath);
        }

        /// <summary>
        /// adds a recipient
        /// </summary>
        /// <param name="sName">Recipient name</param>
        /// <param name="sEmail">Recipient email</param>
        public void AddRecipient(string sName, string sEmail)
        {
            this._lstRecipient.Add(new BRAVAFENMailPerson(sName, sEmail));
        }

        /// <summary>
        /// adds a recipient
        /// </summary>
        /// <param name="sEmail">Recipient email</param>
        public void AddRecipient(string sEmail)
        {
            this._lstRecipient.Add(new BRAVAFENMailPerson(sEmail));
        }

        /// <summary>
        /// clears all recipients
        /// </summary>
        public void ClearRecipients()
        {
            this._lstRecipient.Clear();
        }

        /// <summary>
        /// checks required parameters
        /// </summary>
        private void CheckForSend()
        {
            // Either a sender of its own or a static default sender must be present. Otherwise
            // DEFAULT_FROM.Trim() throws if the defaults were never set.
            if (((this._sEmailFrom.Trim().Length <= 0) && (DEFAULT_FROM.Trim().Length <= 0)))
            {
                throw new BRAVAFENEmailFromNotSpecifiedException();
            }
            // A valid single recipient is enough when the recipient list is empty. Carbon copy
            // addresses alone do not count.
            if (((this._lstRecipient.Count == 0) && (!BRAVAFENText.IsValidEmail(this._sEmailTo))))
            {
                throw new BRAVAFENEmailToNotSpecifiedException();
            }
            if ((this._sBody.Trim().Length <= 0))
            {
                throw new BRAVAFENEmailMessageNotSpecifiedException();
            }
        }

        /// <summary>
        /// sends the email
        /// </summary>
        /// <param name="objCredentials">smtp crendetials object</param>
        public void SendEmail(ICredentialsByHost objCredentials)
        {
            //first we need to check the needede info
            CheckForSend();

            using (MailMessage objMailMessage = CreateEmailMessage())
            {
                SendEmailMessage(objMailMessage, objCredentials);
            }
        }

        /// <summary>
        /// sends the email
        /// </summary>
        public void SendEmail()
        {
            //first we need to check the needede info
            CheckForSend();
            using (MailMessage objMailMessage = CreateEmailMessage())
            {
                SendEmailMessage(objMailMessage);
            }
        }

        /// <summary>
        /// creates the email message
        /// </summary>
        /// <returns>mail message object</returns>
        protected MailMessage CreateEmailMessage()
        {
            MailMessage objMailMessage = new MailMessage();

            //ISHTMLEMAIL
            objMailMessage.IsBodyHtml = this._bIsHtmlEmail;
            //PRIORITY
            objMailMessage.Priority = MailPriority.Normal;
            //SUBJECT ENCODING
            objMailMessage.SubjectEncoding = UTF8Encoding.UTF8;
            //BODY ENCODING
            objMailMessage.BodyEncoding = UTF8Encoding.UTF8;

            MailAddress objFromMailaddress = null;
            MailAddress objReplyToMailaddress = null;
            // Without a usable sender, both From and Reply-To fall back to the static default, and
            // any Reply-To set on this object is ignored.
            if ((this._sEmailFrom == null) || (this._sEmailFrom.Trim() == "") || (this._sEmailFrom.IndexOf('@') == -1))
            {
                objFromMailaddress = GetEmailAddress(DEFAULT_FROM, null);
                objReplyToMailaddress = GetEmailAddress(DEFAULT_FROM, null);
            }
            else
            {
                objFromMailaddress = GetEmailAddress(this._sEmailFrom, this._sNameFrom);
                if ((this._sReplyToEmail == null) || (this._sReplyToEmail.Trim() == "") || (this._sReplyToEmail.IndexOf('@') == -1))
                {
                    objReplyToMailaddress = GetEmailAddress(this._sEmailFrom, this._sNameFrom);
                }
                else
                {
                    objReplyToMailaddress = GetEmailAddress(this._sReplyToEmail, this._sReplyToName);
                }
            }
            objMailMessage.From = objFromMailaddress;
            //REPLAY TO
            objMailMessage.ReplyTo = objReplyToMailaddress;
            //SUBJECT
            objMailMessage.Subject = _sSubject;
            //BODY
            string sBodyFormatted = GetBodyFormatted(_sBody);
            // Must run before the views are built, because it rewrites image sources in the body
            // to "cid:" references.
            LoadAllAttachments(objMailMessage, ref sBodyFormatted);

            // With an alternate body, the plain text view is added before the HTML view, so
            // clients that follow view order prefer the HTML one. Body itself then stays empty.
            if (!String.IsNullOrEmpty(_sAlternateBody) && _sAlternateBody.Trim().Length > 0)
            {
                var plainView = AlternateView.CreateAlternateViewFromString(GetBodyFormatted(_sAlternateBody), new System.Net.Mime.ContentType("text/plain"));
                objMailMessage.AlternateViews.Add(plainView);

                var htmlView = AlternateView.CreateAlternateViewFromString(sBodyFormatted, new System.Net.Mime.ContentType("text/html"));
                objMailMessage.AlternateViews.Add(htmlView);
            }
            else
            {
                objMailMessage.Body = sBodyFormatted;
            }

            return objMailMessage;
        }

        protected virtual string GetBodyFormatted(string sBody)
        {
            string sBodyFormatted = sBody;
            // Parameters are rebuilt on every call, so the plain text body and the HTML body each
            // get a fresh parameter tree.
            IList<IMailParamenter> lstParametersReady = ConvertToSpecificParams(this._lstParameters);
            foreach (IMailParamenter objParameter in lstParametersReady)
            {
                sBodyFormatted = objParameter.Replace(sBodyFormatted);
            }
            return sBodyFormatted;
        }

        /// <summary>
        /// resets the attachments that were attached to the mail
        /// </summary>
        /// <param name="objMailMessage">email message</param>
        private void ReloadAttachments(MailMessage objMailMessage)
        {
            //CLONED IMAGE ATTACHMENTS
            List<ImageAttachment> lstImageAttachments = new List<ImageAttachment>();

            //LIST OF OLD ATTACHMENTS
            List<Attachment> lstOldAttachments = new List<Attachment>(objMailMessage.Attachments);

            //CLONE ALL THE ORIGINAL IMAGE ATTACHEMENTS
            foreach (Attachment attRegularAttachment in objMailMessage.Attachments)
            {
                if (attRegularAttachment is ImageAttachment)
                {
                    ImageAttachment objImageAttachmentSource = (attRegularAttachment as ImageAttachment);

                    // Returns null when the image has no temp file recorded. The property
                    // assignments on the next line would then throw a NullReferenceException.
                    ImageAttachment objImageClone = GetClonedImageAttachment(objImageAttachmentSource);

                    // The content ID must carry over, because the body already refers to the image
                    // as "cid:<id>".
                    objImageClone.ContentId = objImageAttachmentSource.ContentId;
                    objImageClone.SourceUrl = objImageAttachmentSource.SourceUrl;
                    lstImageAttachments.Add(objImageClone);
                }
            }

            //REMOVE ALL THE ORIGINAL ATTACHMENTS
            objMailMessage.Attachments.Clear();

            //LOAD ALL REGULAR ATTACHMENTS
            LoadRegularAttachements(objMailMessage);

            //ADD ALL THE CLONED IMAGE ATTACHMENTS
            foreach (ImageAttachment attImageAttachment in lstImageAttachments)
            {
                objMailMessage.Attachments.Add(attImageAttachment);
            }

            //DISPOSE THE OLD ATTACHMENTS
            foreach (Attachment attRegularAttachmentOld in lstOldAttachments)
            {
                //DISPOSE OF THEM AS SOON AS POSSIBLE                                                
                try
                {
                    attRegularAttachmentOld.Dispose();
                }
                catch
                {
                    //IGNORE THIS, DIDNT WORK....
                }
            }
        }

        /// <summary>
        /// replaces the image url, so that it may be included in the body
        /// </summary>
        /// <param name="objRegexMatch">regular expression reference</param>
        /// <returns>replace string</returns>
        private string ReplaceString(Match objRegexMatch)
        {
            string sSourceImage = objRegexMatch.Groups[CONST_S_IMAGE_REGEX_URL].ToString();
            // Sources already in "cid" form are left alone, so a body that was processed before is
            // not embedded twice.
            if (!sSourceImage.StartsWith("cid"))
            {
                return DoReplaceString(objRegexMatch, sSourceImage);
            }
            else
            {
                return objRegexMatch.ToString();
            }
        }

        /// <summary>
        /// replaces the image url, so that it may be included in the body
        /// </summary>
        /// <param name="objRegexMatch">regular expression reference</param>
        /// <returns>replace string</returns>
        private string ReplaceStringWithFilter(Match objRegexMatch)
        {
            string sSourceImage = objRegexMatch.Groups[CONST_S_IMAGE_REGEX_URL].ToString();
            if (!sSourceImage.StartsWith("cid"))
            {
                string sLowerString = sSourceImage.ToLower();
                foreach (string sAttachmentFilter in _lstImageAttachementFilters)
                {
                    // Filters are matched as case-insensitive substrings anywhere in the image
                    // source.
                    if (sLowerString.Contains(sAttachmentFilter.ToLower()))
                    {
                        return DoReplaceString(objRegexMatch, sSourceImage);
                    }
                }
            }

            return objRegexMatch.ToString();
        }

        /// <summary>
        /// replaces the image url, so that it may be included in the body
        /// </summary>
        /// <param name="objRegexMatch">regular expression reference</param>
        /// <returns>replace string</returns>
        private string ReplaceStringWithFilterOrBasePath(Match objRegexMatch)
        {
            string sSourceImage = objRegexMatch.Groups[CONST_S_IMAGE_REGEX_URL].ToString();
            if (!sSourceImage.StartsWith("cid"))
            {
                string sLowerString = sSourceImage.ToLower();
                foreach (string sAttachmentFilter in _lstImageAttachementFilters)
                {
                    if (sLowerString.Contains(sAttachmentFilter.ToLower()))
                    {
                        return DoReplaceString(objRegexMatch, sSourceImage);
                    }
                }

                try
                {
                    // Images under the body file's folder are embedded even when no filter
                    // matches. A source that cannot be turned into a URI is left unchanged.
                    Uri objUri = _evGetUriFromPath(sLowerString);
                    string sLowerAbsoluteUri = objUri.ToString().ToLower();
                    string sLowerBaseAbsoluteUri = _objParentPathUri.ToString().ToLower();

                    if (sLowerAbsoluteUri.Contains(sLowerBaseAbsoluteUri))
                    {
                        return DoReplaceString(objRegexMatch, sSourceImage);
                    }
                }
                catch
                {
                }
            }

            return objRegexMatch.ToString();
        }

        private string DoReplaceString(Match objRegexMatch, string sSourceImage)
        {
            ImageAttachment objImageAttachment;
            //HAS NOT BEEN MAPPED
            if (!_mapDocumentImages.ContainsKey(sSourceImage))
            {
                try
                {
                    //GET THE IMAGE
                    objImageAttachment = GetImageAttachment(sSourceImage);

                    //ASSIGN CID
                    objImageAttachment.ContentId = @"attimage" + (_mapDocumentImages.Count + 1);
                    objImageAttachment.SourceUrl = sSourceImage;
                    //ADD TO DICTIONARY
                    _mapDocumentImages.Add(sSourceImage, objImageAttachment);
                }
                catch (NullReferenceException)
                {
                    //IF THIS MEMBER DOESNT EXISTS, DO NOT CHANGE THE HTML STRING
                    return objRegexMatch.ToString();
                }
            }
            //IT HAS BEEN ADDED ALREADY
            ImageAttachment objMappedImageAttachment = _mapDocumentImages[sSourceImage];

            //CID EMBEDDED ADDRESS
            string sNewImageIdAddress = string.Format("cid:{0}", objMappedImageAttachment.ContentId);

            //MODIFY ORIGINAL STRING
            string sPrefixSrc = objRegexMatch.Groups[CONST_S_IMAGE_REGEX_PREFIX].ToString();
            string sSufix = objRegexMatch.Groups[CONST_S_IMAGE_REGEX_SUFIX].ToString();

            //RETURN MODIFIED ELEMENT WITHIN THE BODY
            return sPrefixSrc + sNewImageIdAddress + sSufix;
        }

        /// <summary>
        /// loads the regular attachments
        /// </summary>
        /// <param name="objMailMessage">email message reference</param>
        private void LoadRegularAttachements(MailMessage objMailMessage)
        {
            for (int iIndiceAttachment = 0; iIndiceAttachment < _lstAttachementPath.Count; iIndiceAttachment++)
            {
                string sPath = _lstAttachementPath[iIndiceAttachment];
                FileInfo objFileInfo = new FileInfo(sPath);
                Attachment objAttachment = new Attachment(sPath, "application/octet-stream");
                // Regular attachments are numbered from "attregular1" in the order they were
                // added, and numbering restarts each time they are reloaded.
                objAttachment.ContentId = @"attregular" + (iIndiceAttachment + 1);
                System.Net.Mime.ContentDisposition objContentDisposition = objAttachment.ContentDisposition;
                objContentDisposition.CreationDate = objFileInfo.CreationTime;
                objContentDisposition.ModificationDate = objFileInfo.LastWriteTime;
                objContentDisposition.ReadDate = objFileInfo.LastAccessTime;
                objContentDisposition.FileName = objFileInfo.Name;
                objContentDisposition.Size = objFileInfo.Length;
                objContentDisposition.DispositionType = "attachment";
                objMailMessage.Attachments.Add(objAttachment);
            }
        }

        /// <summary>
        /// loads all the attachments
        /// </summary>
        /// <param name="objMailMessage">email message reference</param>
        /// <param name="sBody">body string</param>
        private void LoadAllAttachments(MailMessage objMailMessage, ref string sBody)
        {
            //CLEAR ALL
            objMailMessage.Attachments.Clear();
            LoadRegularAttachements(objMailMessage);

            // Images are embedded only for HTML mail with AttachImages set. Otherwise the body is
            // not rewritten.
            if (!this.AttachImages || !IsHtmlEmail)
            {
                return;
            }

            try
            {
                //DOCUMENT IMAGES
                _mapDocumentImages = new Dictionary<string, ImageAttachment>();

                //RETURN STRING
                string sFixedBody = sBody;

                Regex objRegex1 = new Regex(CONST_S_IMAGE_REGEX_DOUBLE_QUOTE, RegexOptions.IgnoreCase);
                Regex objRegex2 = new Regex(CONST_S_IMAGE_REGEX_SINGLE_QUOTE, RegexOptions.IgnoreCase);
                Regex objRegex3 = new Regex(CONST_S_TD_BACKGROUND_IMAGE_REGEX_DOUBLE_QUOTE, RegexOptions.IgnoreCase);
                Regex objRegex4 = new Regex(CONST_S_VFILL_IMAGE_REGEX_DOUBLE_QUOTE, RegexOptions.IgnoreCase);

                MatchEvaluator meReplaceMatchEvaluator = new MatchEvaluator(ReplaceString);

                // With filters present, the filter-or-base-path evaluator always ends up in use,
                // whatever the delegate check decides.
                if (_lstImageAttachementFilters.Count > 0)
                {
                    if (_evGetUriFromPath != null)
                    {
                        meReplaceMatchEvaluator = new MatchEvaluator(ReplaceStringWithFilter);
                    }

                    meReplaceMatchEvaluator = new MatchEvaluator(ReplaceStringWithFilterOrBasePath);
                }

                sFixedBody = objRegex1.Replace(sFixedBody, new MatchEvaluator(meReplaceMatchEvaluator));
                sFixedBody = objRegex2.Replace(sFixedBody, new MatchEvaluator(meReplaceMatchEvaluator));
                sFixedBody = objRegex3.Replace(sFixedBody, new MatchEvaluator(meReplaceMatchEvaluator));
                sFixedBody = objRegex4.Replace(sFixedBody, new MatchEvaluator(meReplaceMatchEvaluator));

                //ADD ALL THE ATTACHMENTS
                var lstImages = _mapDocumentImages.Values;
                foreach (ImageAttachment objImageAttachment in lstImages)
                {
                    //ADD TO ATTACHMENT COLLECTION
                    objMailMessage.Attachments.Add(objImageAttachment);
                }
                // On any exception the error is logged, the body stays unrewritten, and the
                // regular attachments loaded above remain.
                _mapDocumentImages.Clear();
                _mapDocumentImages = null;

                sBody = sFixedBody;
            }
            catch (System.Exception excError)
            {
                _objLogger.LogError(excError.Message, excError);
            }
        }

        private ImageAttachment GetClonedImageAttachment(ImageAttachment objOriginalAttachment)
        {
            //IF ORIGINA IS STORED IN TEMP IMAGES, USE THIS ADDRESS INSTEAD
            try
            {
                // The indexer throws KeyNotFoundException for an unmapped source. That exception
                // is swallowed and the method returns null.
                ImageInfo sOriginalImageTempInfo = _mapTempImages[objOriginalAttachment.SourceUrl];
                //FOUND TEMP, USE IT
                return new ImageAttachment(
                new FileStream(_mapTempImages[objOriginalAttachment.SourceUrl].Path, FileMode.Open, FileAccess.Read),
                sOriginalImageTempInfo.AttachmentName)
                {
                    ContentDisposition =
                    {
                        Inline = objOriginalAttachment.ContentDisposition.Inline,
                        DispositionType = objOriginalAttachment.ContentDisposition.DispositionType
                    },
                    ContentType =
                    {
                        MediaType = objOriginalAttachment.ContentType.MediaType,
                        Name = objOriginalAttachment.ContentType.Name
                    }
                };
            }
            catch (System.Exception)
            {
            }

            return null;
        }

        private Uri GetImageUri(string sSourceImage)
        {
            try
            {
                //RESOLVES AGAINST THE FULL PATH
                return new Uri(_objFullPathUri, sSourceImage);
            }
            catch (UriFormatException)
            {
                //USES THE SOURCE AS IT IS
                return new Uri(sSourceImage);
            }
        }

        /// <summary>
        /// gets the image attachment
        /// </summary>
        /// <param name="sSourceImage">source image</param>
        /// <returns>image attachment</returns>
        private ImageAttachment GetImageAttachment(string sSourceImage)
        {
            try
            {
                //GET TEMP FILE NAME
                string sTempImageFilepath = Path.GetTempFileName();
                string sMimeMediaType = null;
                SaveImageFromAddress(sSourceImage, sTempImageFilepath, out sMimeMediaType);

                // The extension comes from the MIME subtype. Since images are always saved as PNG,
                // this gives ".png".
                string sTempImageFilepathWithExtension = Path.ChangeExtension(sTempImageFilepath, sMimeMediaType.Substring(sMimeMediaType.IndexOf('/') + 1));
                File.Move(sTempImageFilepath, sTempImageFilepathWithExtension);

                ImageInfo objMapedUriImageFile = new ImageInfo()
                {
                    Path = sTempImageFilepathWithExtension,
                    AttachmentName = "image" + (_mapTempImages.Count + 1) + ".png"
                };

                //ADD IMAGE TO THE MAP IMAGES
                _mapTempImages.Add(sSourceImage, objMapedUriImageFile);

                //RETURN ATTAACHMENT
                return new ImageAttachment(
                new FileStream(sTempImageFilepathWithExtension, FileMode.Open, FileAccess.Read, FileShare.Read),
                objMapedUriImageFile.AttachmentName)
                {
                    ContentDisposition =
                    {
                        Inline = true,
                        DispositionType = "inline"
                    },
                    ContentType =
                    {
                        MediaType = sMimeMediaType,
                        Name = Path.GetFileName(sTempImageFilepathWithExtension)
                    }
                };
            }
            catch (System.Exception)
            {
            }

            return null;
        }

        private void TryDisposeAttachments(MailMessage objMailMessage)
        {
            foreach (Attachment objAttachment in objMailMessage.Attachments)
            {
                try
                {
                    objAttachment.Dispose();
                }
                catch
                {
                }
            }
        }

        private void ClearTempImages()
        {
            if (_mapTempImages == null)
            {
                return;
            }

            foreach (ImageInfo sTempImagePath in _mapTempImages.Values)
            {
                try
                {
                    //TRY TO DELETE THE TEMP FILE
                    File.Delete(sTempImagePath.Path);
                }
                catch
                {
                }
            }

            _mapTempImages.Clear();
        }

        /// <summary>
        /// saves the image from the url to a temp file
        /// </summary>
        /// <param name="sSource">image url</param>
        /// <param name="sTempImageFilepath">temp file path</param>
        /// <param name="sMimeType">mime media type</param>
        private void SaveImageFromAddress(string sSource, string sTempImageFilepath, out string sMimeType)
        {
            // Any format that System.Drawing can read is re-encoded to PNG, so the MIME type is
            // always "image/png".
            using (WebClient objWebClient = new WebClient())
            {
                Uri objImageUri = _evGetUriFromPath(sSource);
                byte[] aDownloadedData = objWebClient.DownloadData(objImageUri);

                using (MemoryStream objMemoryStream = new MemoryStream(aDownloadedData))
                {
                    using (System.Drawing.Image objImage = System.Drawing.Image.FromStream(objMemoryStream))
                    {
                        objImage.Save(sTempImageFilepath, System.Drawing.Imaging.ImageFormat.Png);
                        sMimeType = "image/png";
                    }
                }
            }
        }

        /// <summary>
        /// Sends an email via the smtp server using the smtp credentials configured in this object
        /// </summary>
        /// <param name="objMailMessage">reference to the mail message</param>
        protected void SendEmailMessage(MailMessage objMailMessage)
        {
            // Credentials are sent only when a login or a password is set. Otherwise the process's
            // default credentials are used.
            if (String.IsNullOrEmpty(_sSMTPLogin) && String.IsNullOrEmpty(_sSMTPPass))
            {
                SendEmailMessage(objMailMessage, null);
            }
            else
            {
                SendEmailMessage(objMailMessage, new NetworkCredential(_sSMTPLogin, _sSMTPPass));
            }
        }

        /// <summary>
        /// Sends an email via the smtp server wusing email credentianls defined as parameters in this method
        /// </summary>
        /// <param name="objMailMessage">reference to the mail message</param>
        /// <param name="objCredentials">smtp object with server credentials</param>
        protected void SendEmailMessage(MailMessage objMailMessage, ICredentialsByHost objCredentials)
        {
            SmtpClient smtpClient = new SmtpClient();
            // A port of zero or less keeps SmtpClient's own default.
            if (_iSMTPPort > 0)
            {
                smtpClient.Port = _iSMTPPort;
            }

            //SSL
            smtpClient.EnableSsl = _bSMTPUseSSL;

            if (!String.IsNullOrEmpty(_sSMTPServer))
            {
                smtpClient.Host = _sSMTPServer;
            }

            if (objCredentials != null)
            {
                smtpClient.Credentials = objCredentials;
            }
            else
            {
                smtpClient.UseDefaultCredentials = true;
            }

            try
            {
                //SEND EMAIL TO ORIGINAL RECIPIENT (TO:)
                if (BRAVAFENText.IsValidEmail(_sEmailTo))
                {
                    try
                    {
                        ReloadAttachments(objMailMessage);
                        objMailMessage.To.Clear();
                        objMailMessage.To.Add(new BRAVAFENMailPerson(this._sNameTo, this._sEmailTo).GetMailAddress());
                        smtpClient.Send(objMailMessage);
                        RaiseSentEvent(_sEmailTo);
                    }
                    catch (System.Exception objException)
                    {
                        RaiseFailedEvent(_sEmailTo, objException);
                    }
                }

                //RE-SEND EMAIL TO RECIPIENT LIST
                foreach (BRAVAFENMailPerson objMailPerson in this._lstRecipient)
                {
                    MailAddress objMailAddress = objMailPerson.GetMailAddress();

                    try
                    {
                        ReloadAttachments(objMailMessage);
                        objMailMessage.To.Clear();
                        objMailMessage.To.Add(objMailAddress);
                        smtpClient.Send(objMailMessage);
                        RaiseSentEvent(objMailAddress.Address);
                    }
                    catch (System.Exception objException)
                    {
                        RaiseFailedEvent(objMailAddress.Address, objException);
                    }
                }

                //RE-SEND EMAIL TO CARBON COPY
                if (this._sCarbonCopy.Trim().Length > 0)
                {
                    try
                    {
                        ReloadAttachments(objMailMessage);
                        objMailMessage.To.Clear();
                        // The carbon copy string is passed to MailAddressCollection.Add as a
                        // single value, so several addresses in it follow that method's own
                        // parsing.
                        objMailMessage.To.Add(_sCarbonCopy);
                        smtpClient.Send(objMailMessage);
                        RaiseSentEvent(_sCarbonCopy);
                    }
                    catch (System.Exception objException)
                    {
                        RaiseFailedEvent(_sCarbonCopy, objException);
                    }
                }

                //RE-SEND EMAIL TO BLIND CARBON COPY
                if (this._sBlindCarbonCopy.Trim().Length > 0)
                {
                    try
                    {
                        // The blind copy is sent as an ordinary To recipient in its own message,
                        // so it never appears in the other recipients' headers.
                        ReloadAttachments(objMailMessage);
                        objMailMessage.To.Clear();
                        objMailMessage.To.Add(_sBlindCarbonCopy);
                        smtpClient.Send(objMailMessage);
                        RaiseSentEvent(_sBlindCarbonCopy);
                    }
                    catch (System.Exception objException)
                    {
                        RaiseFailedEvent(_sBlindCarbonCopy, objException);
                    }
                }
            }
            catch (System.Exception objException)
            {
                throw new BRAVAFENEmailSendErrorException(objException);
            }
            finally
            {
                // Runs even after a failure, so temp image files are deleted. The temp map itself
                // is emptied as well.
                TryDisposeAttachments(objMailMessage);

                ClearTempImages();
            }
        }

        /// <summary>
        /// raises the email sent event
        /// </summary>
        /// <param name="sEmailAdress">email address</param>
        private void RaiseSentEvent(string sEmailAdress)
        {
            if (MailSent != null)
            {
                MailSent(sEmailAdress);
            }
        }

        /// <summary>
        /// raises the email failed event
        /// </summary>
        /// <param name="sEmailAdress">email address</param>
        /// <param name="excError">error</param>
        private void RaiseFailedEvent(string sEmailAdress, System.Exception excError)
        {
            if (MailFailed != null)
            {
                MailFailed(sEmailAdress, excError);
            }

            // Handlers are called before the rethrow, so a subscriber still sees each failure that
            // ends the send.
            throw excError;
        }

        /// <summary>
        /// adds a recipient list
        /// </summary>
        /// <param name="objMailAddressCollection">address collection</param>
        /// <param name="sEmailAddresses">addresses separated by ;</param>
        private void AddMailAddresses(MailAddressCollection objMailAddressCollection, string sEmailAddresses)
        {
            // The extra ';' makes the last address end with a delimiter. A trailing ';' in the
            // input yields an empty address, which MailAddress rejects.
            string sEmailAddressesWithExtraDelimiter = sEmailAddresses + ";";
            int iPosition = sEmailAddressesWithExtraDelimiter.IndexOf(";");
            while (iPosition >= 0)
            {
                String sEmail = sEmailAddressesWithExtraDelimiter.Substring(0, iPosition);

                MailAddress objEmailAddress = GetEmailAddress(sEmail, null);

                objMailAddressCollection.Add(objEmailAddress);
                sEmailAddressesWithExtraDelimiter = sEmailAddressesWithExtraDelimiter.Remove(0, iPosition + 1);
                iPosition = sEmailAddressesWithExtraDelimiter.IndexOf(";");
            }
        }

        /// <summary>
        /// returns a mail address
        /// </summary>
        /// <param name="sEmail">email address</param>
        /// <param name="sName">display name</param>
        /// <returns>mail address</returns>
        private MailAddress GetEmailAddress(string sEmail, string sName)
        {
            if (!String.IsNullOrEmpty(sName) && sName.Trim().Length > 0)
            {
                // Display names are encoded as UTF-8, so non-ASCII names are carried in the
                // headers.
                return new MailAddress(sEmail.Trim(), sName.Trim(), UTF8Encoding.GetEncoding("utf-8"));
            }

            return new MailAddress(sEmail.Trim(), "", UTF8Encoding.GetEncoding("utf-8"));
        }

        private IList<IMailParamenter> ConvertToSpecificParams(List<BRAVAFEN_MAIL_PARAMETER> _lstParameters)
        {
            List<IMailParamenter> lstItemsToLoad = new List<IMailParamenter>();
            foreach (var objParam in _lstParameters)
            {
                LoadParameter(objParam, lstItemsToLoad);
            }

            return lstItemsToLoad;
        }

        private IMailParamenter GetAndAddV2Parameter(string sKey, BRAVAFEN_MAIL_PARAMETER objParam, IParentMailParameter objParent)
        {
            IMailParamenter objMailParamenter;
            // Lists and groups are looked up by key before being created, so repeated parameters
            // for the same list or group all attach to one node.
            if (sKey.StartsWith(CONST_S_V2_LIST_KEY_PREFIX))
            {
                string sListKey = sKey.Substring(CONST_S_V2_LIST_KEY_PREFIX.Length);
                objMailParamenter = objParent.GetParam(sListKey);
                if (objMailParamenter == null)
                {
                    objMailParamenter = new ListParameter(sListKey);
                    objParent.AddParam(objMailParamenter);
                }
            }
            else if (sKey.StartsWith(CONST_S_V2_GROUP_KEY_PREFIX))
            {
                string sGroupKey = sKey.Substring(CONST_S_V2_GROUP_KEY_PREFIX.Length);
                objMailParamenter = objParent.GetParam(sGroupKey);
                if (objMailParamenter == null)
                {
                    objMailParamenter = new GroupParameter(sGroupKey);
                    objParent.AddParam(objMailParamenter);
                }
            }
            else
            {
                // A single value is always added, even if its key already exists under this
                // parent.
                objMailParamenter = new SingleParameter(sKey, new BRAVAFEN_MAIL_PARAMETER(sKey, objParam.Value));
                objParent.AddParam(objMailParamenter);
            }

            return objMailParamenter;
        }

        private void LoadParameter(BRAVAFEN_MAIL_PARAMETER objOriginalParam, IList<IMailParamenter> lstItemsToLoad)
        {
            string sParamKey = objOriginalParam.Key;

            // Only the "V2:" prefix is removed here. The rest of the key must already use the
            // "LST:"/"GRP:" and '>' syntax.
            if (sParamKey.StartsWith(CONST_S_V2_PREFIX))
            {
                //THIS IS VERSION 2 LOADER

                sParamKey = sParamKey.Substring(CONST_S_V2_PREFIX.Length);
            }
            else if (sParamKey.StartsWith(CONST_S_V1_LIST_GROUP_KEY_PREFIX))
            {
                //THIS IS VERSION 1 LOADER
                //POSSIBLE KEY EXPECTED "LST_GRP_PRODUTOS2_2_0"
                string sParamSufix = GetParamSufix(sParamKey);

                // Strips the trailing "_<suffix>" plus its underscore. For "LST_GRP_PRODUTOS2_2_0"
                // the suffix is "0", leaving "LST_GRP_PRODUTOS2_2", whose own suffix "2" is taken
                // next.
                string sStringContainingListKey = sParamKey.Substring(0, sParamKey.Length - (sParamSufix.Length + 1));
                string sParamListKey = GetParamSufix(sStringContainingListKey);

                //EXPECTED RESULT, "PRODUTOS2"
                int iParamListStringIndex = CONST_S_V1_LIST_GROUP_KEY_PREFIX.Length;
                // Rewinds past both suffixes and their two underscores. For
                // "LST_GRP_PRODUTOS2_2_0" (length 21) this is 1 + 1 + 2 = 4, so the substring
                // starts at 8 with length 21 - 8 - 4 = 9, giving "PRODUTOS2".
                int iRewindList = sParamSufix.Length + sParamListKey.Length + 2;
                string sListKey = sParamKey.Substring(iParamListStringIndex, sParamKey.Length - iParamListStringIndex - iRewindList);

                string sGroupKey = sListKey + "_" + sParamListKey;
                // Rewrites the version 1 key as a version 2 path: list, then group, then the
                // single value. The example becomes "LST:PRODUTOS2>GRP:0>PRODUTOS2_2".
                sParamKey = CONST_S_V2_LIST_KEY_PREFIX + sListKey + CONST_C_SEPARATOR + CONST_S_V2_GROUP_KEY_PREFIX + sParamSufix + CONST_C_SEPARATOR + sGroupKey;
            }
            else if (objOriginalParam.Key.StartsWith(CONST_S_V1_LIST_KEY_PREFIX))
            {
                //THIS IS VERSION 1 LOADER
                //POSSIBLE KEY EXPECTED "LST_PRODUTOS1_0"
                string sParamSufix = GetParamSufix(sParamKey);

                //EXPECTED RESULT, "PRODUTOS1"
                int iParamListStringIndex = CONST_S_V1_LIST_KEY_PREFIX.Length;
                // The suffix plus its underscore. For "LST_PRODUTOS1_0" (length 15) the key is the
                // substring from 4 of length 15 - 4 - 2 = 9, giving "PRODUTOS1".
                int iRewindList = sParamSufix.Length + 1;

                string sKey = sParamKey.Substring(iParamListStringIndex, sParamKey.Length - iParamListStringIndex - iRewindList);

                // The cast throws InvalidCastException if a non-list parameter already uses this
                // key.
                ListParameter objListParameter = (ListParameter)lstItemsToLoad.FirstOrDefault(objItem => objItem.Key == sKey);
                if (objListParameter == null)
                {
                    objListParameter = new ListParameter(sKey);
                    lstItemsToLoad.Add(objListParameter);
                }

                string sValue = sKey;
                // The value keeps the list key as its own key, so the example becomes
                // "LST:PRODUTOS1>PRODUTOS1".
                sParamKey = CONST_S_V2_LIST_KEY_PREFIX + sKey + CONST_C_SEPARATOR + sValue;
            }
            else
            {
                sParamKey = objOriginalParam.Key;
            }

            // Each '>' segment goes one level deeper. A segment is resolved against the parameter
            // created or found for the segment before it.
            Queue<string> qStack = new Queue<string>(sParamKey.Split(CONST_C_SEPARATOR));
            IParentMailParameter objParent = new MailParamOwner(lstItemsToLoad);
            // The walk stops early once a segment resolves to something that is not a parent, such
            // as a single value. Any remaining segments are then dropped.
            while (qStack.Count > 0 && objParent != null)
            {
                string sKey = qStack.Dequeue();
                IMailParamenter objMailParam = GetAndAddV2Parameter(sKey, objOriginalParam, objParent);
                objParent = objMailParam as IParentMailParameter;
            }
        }

        private string GetParamSufix(string sOriginalKey)
        {
            int iMaxIndex = sOriginalKey.LastIndexOf('_');

            // With no underscore, LastIndexOf gives -1, so the whole key comes back.
            return sOriginalKey.Substring(iMaxIndex + 1);
        }

        /// <summary>
        /// set defaults for the class
        /// </summary>
        /// <param name="sDefaultFrom">default sender address</param>
        /// <param name="sDefaulSMTPServer">default smtp host</param>
        /// <param name="sDefaulSMTPLogin">default smtp user name</param>
        /// <param name="sDefaulSMTPPass">default smtp password</param>
        /// <param name="sDefaulEmailPath">default path for mail body files</param>
        /// <param name="bUseSSL">use ssl protocol</param>
        /// <param name="iPort">smtp port</param>
        public static void SetDefaultValues(string sDefaultFrom, string sDefaulSMTPServer, string sDefaulSMTPLogin, string sDefaulSMTPPass, string sDefaulEmailPath, bool bUseSSL, int iPort)
        {
            if (sDefaultFrom != DEFAULT_FROM)
            {
                DEFAULT_FROM = sDefaultFrom;
            }

            if (sDefaulSMTPServer != DEFAULT_SMTP_SERVER)
            {
                DEFAULT_SMTP_SERVER = sDefaulSMTPServer;
            }

            if (sDefaulSMTPLogin != DEFAULT_SMTP_LOGIN)
            {
                DEFAULT_SMTP_LOGIN = sDefaulSMTPLogin;
            }

            if (sDefaulSMTPPass != DEFAULT_SMTP_PASS)
            {
                DEFAULT_SMTP_PASS = sDefaulSMTPPass;
            }

            if (sDefaulEmailPath != DEFAULT_EMAIL_PATH)
            {
                DEFAULT_EMAIL_PATH = sDefaulEmailPath;
            }

            // SSL is always overwritten, unlike the other defaults, which are assigned only when
            // they differ.
            DEFAULT_SMTP_USE_SSL = bUseSSL;

            if (iPort != DEFAULT_SMTP_PORT)
            {
                DEFAULT_SMTP_PORT = iPort;
            }
        }

        /// <summary>
        /// checks whether the mail body file exists in the default path
        /// </summary>
        /// <param name="sMailContentFileName">mail body file name</param>
        /// <returns>true if it exists</returns>
        public static bool MailFileExists(string sMailContentFileName)
        {
            // Checks only the default folder, while the constructors also accept a path that
            // exists as given.
            return File.Exists(Path.Combine(DEFAULT_EMAIL_PATH, sMailContentFileName));
        }

        /// <summary>
        /// email sent event
        /// </summary>
        public event BRAVAFENMailSentHandler MailSent;

        /// <summary>
        /// email failed event
        /// </summary>
        public event BRAVAFENMailFailedHandler MailFailed;

#region ATTRIBUTES
        /// <summary>
        /// default FROM email address
        /// </summary>
        private static string DEFAULT_FROM;
        /// <summary>
        /// default smtp client host
        /// </summary>
        private static string DEFAULT_SMTP_SERVER;
        /// <summary>
        /// default smtp user name
        /// </summary>
        private static string DEFAULT_SMTP_LOGIN;
        /// <summary>
        /// default smtp password
        /// </summary>
        private static string DEFAULT_SMTP_PASS;
        /// <summary>
        /// default use ssl protocol
        /// </summary>
        private static bool DEFAULT_SMTP_USE_SSL;
        /// <summary>
        /// default smtp port
        /// </summary>
        private static int DEFAULT_SMTP_PORT;
        /// <summary>
        /// default path for mail body files
        /// </summary>
        private static string DEFAULT_EMAIL_PATH;
        /// <summary>
        /// replay to email address
        /// </summary>
        private string _sReplyToEmail;
        /// <summary>
        /// replay to name
        /// </summary>
        private string _sReplyToName;
        /// <summary>
        /// sender email address
        /// </summary>
        private string _sEmailFrom;
        /// <summary>
        /// sender name
        /// </summary>
        private string _sNameFrom;
        /// <summary>
        /// recipient email address
        /// </summary>
        private string _sEmailTo;
        /// <summary>
        /// recipient name
        /// </summary>
        private string _sNameTo;
        /// <summary>
        /// carbon copy recipients
        /// </summary>
        private string _sCarbonCopy;
        /// <summary>
        /// blind carbon copy recipients
        /// </summary>
        private string _sBlindCarbonCopy;
        /// <summary>
        /// email subject
        /// </summary>
        private string _sSubject;
        /// <summary>
        /// is email html format
        /// </summary>
        private bool _bIsHtmlEmail;
        /// <summary>
        /// do attach images to the email
        /// </summary>
        private bool _bAttachImages;
        /// <summary>
        /// email body
        /// </summary>
        protected string _sBody;
        /// <summary>
        /// email body when it is plain text
        /// </summary>
        protected string _sAlternateBody;
        /// <summary>
        /// smtp client host
        /// </summary>
        private string _sSMTPServer;
        /// <summary>
        /// smtp user name
        /// </summary>
        private string _sSMTPLogin;
        /// <summary>
        /// smtp password
        /// </summary>
        private string _sSMTPPass;
        /// <summary>
        /// use ssl protocol
        /// </summary>
        private bool _bSMTPUseSSL;
        /// <summary>
        /// smtp port
        /// </summary>
        private int _iSMTPPort;
        /// <summary>
        /// file path for the body of the email when using file
        /// </summary>
        private string _sFullPath;
        /// <summary>
        /// uri of the file path
        /// </summary>
        private Uri _objFullPathUri;
        /// <summary>
        /// uri of the parent directory path
        /// </summary>
        private Uri _objParentPathUri;
        /// <summary>
        /// a function that gets the uri object from path string
        /// </summary>
        private Func<string, Uri> _evGetUriFromPath;
        /// <summary>
        /// parameters
        /// </summary>
        private List<BRAVAFEN_MAIL_PARAMETER> _lstParameters;
        /// <summary>
        /// recipients
        /// </summary>
        private List<BRAVAFENMailPerson> _lstRecipient;
        /// <summary>
        /// attatchment paths
        /// </summary>
        private List<string> _lstAttachementPath = new List<string>();
        /// <summary>
        /// document images
        /// </summary>
        private Dictionary<string, ImageAttachment> _mapDocumentImages;
        /// <summary>
        /// temporary images for attachment
        /// </summary>
        private Dictionary<string, ImageInfo> _mapTempImages = new Dictionary<string, ImageInfo>();
        /// <summary>
        /// image attachment filters
        /// </summary>
        private List<string> _lstImageAttachementFilters = new List<string>();

        /// <summary>
        /// One static logger is shared by every instance and writes to the user's temp folder.
        /// </summary>
        private static OFCILogger _objLogger = new BRAVAFENTextFileLogger(Path.Combine(Path.GetTempPath(), "BRAVAFEN_MAIL.log"));
#endregion

        public string EmailFrom
        {
            get { return this._sEmailFrom; }
            set { this._sEmailFrom = value; }
        }

        public string NameFrom
        {
            get { return this._sNameFrom; }
            set { this._sNameFrom = value; }
        }

        public string ReplyToEmail
        {
            get { return this._sReplyToEmail; }
            set { this._sReplyToEmail = value; }
        }

        public string ReplyToName
        {
            get { return this._sReplyToName; }
            set { this._sReplyToName = value; }
        }

        public string EmailTo
        {
            get { return this._sEmailTo; }
            set { this._sEmailTo = value; }
        }

        public string NameTo
        {
            get { return this._sNameTo; }
            set { this._sNameTo = value; }
        }

        public string CarbonCopy
        {
            get { return this._sCarbonCopy; }
            set { this._sCarbonCopy = value; }
        }

        public string BlindCarbonCopy
        {
            get { return this._sBlindCarbonCopy; }
            set { this._sBlindCarbonCopy = value; }
        }

        public string Subject
        {
            get { return this._sSubject; }
            set { this._sSubject = value; }
        }

        public bool IsHtmlEmail
        {
            get { return this._bIsHtmlEmail; }
            set { this._bIsHtmlEmail = value; }
        }

        public bool AttachImages
        {
            get { return this._bAttachImages; }
            set { this._bAttachImages = value; }
        }

        public virtual string Body
        {
            get { return this._sBody; }
            set { this._sBody = value; }
        }

        public virtual string AlternateBody
        {
            get { return this._sAlternateBody; }
            set { this._sAlternateBody = value; }
        }

        public string SMTPServer
        {
            get { return this._sSMTPServer; }
            set { this._sSMTPServer = value; }
        }

        public string SMTPLogin
        {
            get { return this._sSMTPLogin; }
            set { this._sSMTPLogin = value; }
        }

        public string SMTPPass
        {
            get { return this._sSMTPPass; }
            set { this._sSMTPPass = value; }
        }

        public List<BRAVAFEN_MAIL_PARAMETER> Parameters
        {
            get { return this._lstParameters; }
        }

        /// <summary>
        /// implements the attachemnt image object
        /// </summary>
        protected class ImageAttachment : Attachment
        {
            private string _sSourceURL;
            public ImageAttachment(Stream contentStream, string name)
                : base(contentStream, name)
            {
            }

            /// <summary>
            /// gets or sets the source url address
            /// </summary>
            public string SourceUrl
            {
                get { return _sSourceURL; }
                set { _sSourceURL = value; }
            }
        }

        /// <summary>
        /// implements the image info object
        /// </summary>
        protected class ImageInfo
        {
            /// <summary>
            /// gets or sets temporary path to the image
            /// </summary>
            public string Path { get; set; }

            /// <summary>
            /// gets or sets the image name
            /// </summary>
            public string AttachmentName { get; set; }
        }

        /// <summary>
        /// Adapts the top-level list to the parent interface, so root keys are looked up and added
        /// like children.
        /// </summary>
        private class MailParamOwner : IParentMailParameter
        {
            private readonly IList<IMailParamenter> _lstItemsToLoad;

            public MailParamOwner(IList<IMailParamenter> lstItemsToLoad)
            {
                this._lstItemsToLoad = lstItemsToLoad;
            }

            public void AddParam(IMailParamenter objParam)
            {
                this._lstItemsToLoad.Add(objParam);
            }

            public IMailParamenter GetParam(string sKey)
            {
                // Returns the first parameter with a matching key, or null, so the caller creates
                // a new one.
                return _lstItemsToLoad.FirstOrDefault(objParam => objParam.Key == sKey);
            }
        }
    }
}
