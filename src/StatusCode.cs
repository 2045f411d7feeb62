/// <summary>
/// Result of a request. Success and the other server codes are the numbers the server sends in
/// status_code; the negative ones are set on the client only.
/// </summary>
public enum StatusCode
{
	Success = 200,
	MTNoChanges = 201,
	MTHasChanged = 202,
	DeviceExisted = 203,
	DeviceNotExisted = 204,
	NoNewVideoFile = 205,
	TokenInvalid = 401,
	DeviceIDInvalid = 402,
	DeviceTypeInvalid = 403,
	DatimeInvalid = 404,
	LoginIDExisted = 405,
	LoginIdInvalid = 406,
	UserIdInvalid = 407,
	PasswordInvalid = 408,
	PasswordIncorrect = 409,
	LoginNotExist = 410,
	ItemIDVnvalid = 411,
	APExceed = 412,
	SerialcodeFailed = 413,
	StoryLimit = 414,
	DatabaseWasProblem = 500,
	Failed = -1,
	RequestTimeOut = -2,
	NoInternetConnection = -3,
	ErrorDownloadDB = -4
}

public enum RequestMethod
{
	GET,
	POST
}
