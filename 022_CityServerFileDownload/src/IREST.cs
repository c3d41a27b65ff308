/*
 * Declares the WCF REST contract through which the file service offers downloads, previews, format
 * conversions, uploads, folder-tree edits and file listings over HTTP. Each member is one
 * operation: WebGet members answer GET, WebInvoke members without a Method answer POST, and each
 * URI template binds query values to parameters by name. Operations returning Stream or Message
 * produce the response body themselves. Those returning Result, Results, Status, OpenFolderResult
 * or string are serialized by the framework, as JSON where ResponseFormat asks for it. The
 * interface holds no state, and an implementing class supplies all behaviour.
 */
using System;
using CityServer.Lawer;
using System.ServiceModel.Channels;
using System.IO;
using MongoDB.Bson;
namespace CityServer.FileDownload
{
	/// <summary>
	/// Clients and generated proxies must use this contract namespace to match the operations.
	/// </summary>
	[System.ServiceModel.ServiceContractAttribute(Namespace = "http://www.vendor.example/civ")]
	public interface IREST
	{
		/// <summary>
		/// The * wildcard matches whatever path follows download/, but it is bound to no parameter,
		/// so any use of that path has to come from the request URI; isPreview and rename arrive as
		/// strings and are null when omitted.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebGetAttribute(UriTemplate = "download/*?isPreview={isPreview}&rename={rename}")]
		Stream download(string isPreview, string rename);
		/// <summary>
		/// url is a single query value, so a caller must percent-encode any &amp; or = inside it or
		/// the value is cut short.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebGetAttribute(UriTemplate = "FileResult?url={url}")]
		Stream FileResult(string url);
		/// <summary>
		/// preview and the pdf, swf and html variants below all share one shape: a GET on a
		/// wildcard path with no bound arguments, answered by a raw Stream that is sent as a binary
		/// body unless the outgoing response sets a content type.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebGetAttribute(UriTemplate = "preview/*")]
		Stream preview();

		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebGetAttribute(UriTemplate = "pdfPreview/*")]
		Stream previewWithPDF();

		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebGetAttribute(UriTemplate = "swfPreview/*")]
		Stream previewWithSWF();

		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebGetAttribute(UriTemplate = "htmlPreview/*")]
		Stream previewWithHtml();


		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebGetAttribute(UriTemplate = "wavToMP3/*")]
		Stream wavToMP3();

		/// <summary>
		/// isDownload is an unparsed string and is null when the query omits it.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebGetAttribute(UriTemplate = "thumbnail/*?isDownload={isDownload}")]
		Stream thumbnail(string isDownload);
		/// <summary>
		/// A Message result bypasses the JSON and XML formatter, so the whole reply is built by the
		/// implementation.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebGetAttribute(UriTemplate = "deleteFile/*")]
		Message deleteFile();

	
		/// <summary>
		/// Without ResponseFormat Json a WebGet reply would default to XML; here OpenFolderResult
		/// is written as JSON.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebGetAttribute(UriTemplate = "openFolder/*", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		OpenFolderResult openFolder();

		/// <summary>
		/// WebInvoke with no Method means POST. When a Stream parameter receives the raw body,
		/// every other parameter must be bound in the URI template, which is why onlyFile, filePath
		/// and returnFullUrl are query values; adding an unbound parameter makes the host fail to
		/// open.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "uploadFile/*?onlyFile={onlyFile}&filePath={filePath}&returnFullUrl={returnFullUrl}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Message uploadFile(string onlyFile, Stream stream, string filePath, string returnFullUrl);


		/// <summary>
		/// No wildcard here; all four settings travel in the query string, and the stream is the
		/// raw request body.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "MobileUploadFile?path={path}&encryption={encryption}&digest={digest}&onlyFile={onlyFile}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Message MobileUploadFile(string path, string encryption, string digest, string onlyFile, Stream stream);

		/// <summary>
		/// Unlike its neighbours, this operation deserializes the body into a WebAppImg instead of
		/// handing over a raw stream, so the request must match that type's serialized shape.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "WebAppUploadImg", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Message WebAppUploadImg(WebAppImg imgs);

		/// <summary>
		/// The three wildcard uploads below take only the raw body; the path after each prefix is
		/// bound to no argument.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvoke(UriTemplate = "uploadBigFile/*", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Message uploadBigFile(Stream stream);

		/// <summary>
		/// Clients call the route uploadKnowledgeAttechment; the method name uploadAndRenameFile is
		/// not part of the URL.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvoke(UriTemplate = "uploadKnowledgeAttechment/*", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Message uploadAndRenameFile(Stream stream);

		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvoke(UriTemplate = "upload/*", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Message upload(Stream stream);

		/// <summary>
		/// WebInvoke with Method GET behaves like WebGet; the time bounds, query key and sort order
		/// are passed through as unparsed strings.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "FilesOverView?timeFrom={timeFrom}&timeTo={timeTo}&queryKey={queryKey}&sortBy={sortBy}", Method = "GET", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Results<MongoFileInfo> FilesOverView (string timeFrom, string timeTo, string queryKey, string sortBy);


		/// <summary>
		/// pageNum and pageSize are converted from the query before the call: a non-integer value
		/// fails the request, and an omitted one arrives as 0.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "getFilesList?timeFrom={timeFrom}&timeTo={timeTo}&filesName={filesName}&folderFullName={folderFullName}&fileType={fileType}&fileSort={fileSort}&pageNum={pageNum}&pageSize={pageSize}", Method = "GET", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Results<MongoFileInfo> getFilesList(string timeFrom, string timeTo, string filesName, string folderFullName, string fileType, string fileSort, int pageNum, int pageSize);


		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "GetFilesFolders?timeFrom={timeFrom}&timeTo={timeTo}&folderFullName={folderFullName}", Method = "GET", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Results<MongoFileFolders> GetFilesFolders(string timeFrom, string timeTo, string folderFullName);


		/// <summary>
		/// Takes the same time filter as GetFilesFolders but has no folderFullName.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "GetFilesFoldersTree?timeFrom={timeFrom}&timeTo={timeTo}", Method = "GET", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Results<MongoFileFolders> GetFilesFoldersTree(string timeFrom, string timeTo);
		/// <summary>
		/// With a string result and ResponseFormat Json, the reply is a quoted JSON string rather
		/// than raw text.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "DownloadMongoFile?fileFullName={fileFullName}",
			Method = "GET", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		string DownloadMongoFile(string fileFullName);


		/// <summary>
		/// A fixed route with no wildcard or query, so the body stream is the only input.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvoke(UriTemplate = "UTF16LECSV", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Message UTF16LECSV(Stream stream);

		/// <summary>
		/// This and the body-only POST operations after it take all their input from the raw
		/// stream, since no other parameter is declared.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "addFolder", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Result<FileContent> addFolder(Stream stream);

		/// <summary>
		/// parentid must parse as an integer or the request fails before the method runs; token
		/// travels in the query alongside the body.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "addFile?parentid={parentid}&name={name}&token={token}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Result<FileContent> addFile(Stream stream, int parentid, string name, string token);
		/// <summary>
		/// id follows the same integer conversion rule as parentid in addFile.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "updateFile?id={id}&token={token}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Result<FileContent> updateFile(Stream stream, int id, string token);

		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "editName", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Result<FileContent> editName(Stream stream);

		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "moveFileOrFolder", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Result<int> moveFileOrFolder(Stream stream);

		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "deleteFileOrFolder", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Result<FileContent> deleteFileOrFolder(Stream stream);

		/// <summary>
		/// The lookup data comes from the POST body, not from the URL.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "getFile", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Result<FileContent> getFile(Stream stream);

		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "getFileChildren", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Result<FileContent> getFileChildren(Stream stream);

		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "getFileParents", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Result<FileContent> getFileParents(Stream stream);

		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "getFileHistory", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Result<FileHistory> getFileHistory(Stream stream);

		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "setWhitelist", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Result<FileContent> setWhitelist(Stream stream);

		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "getWhitelist", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Result<int> getWhitelist(Stream stream);

		/// <summary>
		/// The drive figure is returned as a double wrapped in Result.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "getDriveInfo", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Result<double> getDriveInfo(Stream stream);

		/// <summary>
		/// downDir is the only input and is null when omitted; the outcome is reported as a JSON
		/// Status.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "DownLoadMongoUpLoadFile?downDir={downDir}",
			Method = "GET", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Status DownLoadMongoUpLoadFile(string downDir);


		/// <summary>
		/// Takes no arguments at all, so a bare GET on this route triggers the operation.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvokeAttribute(UriTemplate = "MongoUploadBreakFiles",
			Method = "GET", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Status MongoUploadBreakFiles();


		/// <summary>
		/// fileName comes from the query, and the stream carries the file contents as the raw body.
		/// </summary>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebInvoke(UriTemplate = "uploadFileData?fileName={fileName}", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		Message uploadFileData(string fileName, Stream stream);

		/// <summary>
		/// 重新加载UncConfig实体到静态变量中
		/// </summary>
		/// <returns></returns>
		[System.ServiceModel.OperationContractAttribute()]
		[System.ServiceModel.Web.WebGetAttribute(UriTemplate = "ReloadUncConfig", ResponseFormat = System.ServiceModel.Web.WebMessageFormat.Json)]
		string ReloadUncConfig();
	}

}
