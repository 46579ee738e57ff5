/*
 * Declares the enumerations shared by the General_Definitions namespace; most are plain states
 * numbered from zero, while ReturnCodes uses explicit values grouped by range.
 */
using System.Security;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace General_Definitions
{
	public enum SelectionTypes
	{
		Hierarchical_Selection = 0,
		Single_Bone_Selection = 1
	};

	public enum AnimalTypes
	{
		Sheep = 0,
		Beef = 1,
		Horse = 2,
		Dog = 3
	};

	/// <summary>
	/// SingleBone selects the mesh-based branch of ClsBoneInf.DetermineObjectBounds; any other
	/// value builds the bounds from sub-bones.
	/// </summary>
	public enum BoneTypes
	{
		GroupOfBone = 0,
		SingleBone = 1
	};

	/// <summary>
	/// Turkish makes ClsBoneInf.ChangePinLabels show Latin pin descriptions; any other value shows
	/// the English ones.
	/// </summary>
	public enum Languages
	{
		Turkish = 0,
		English = 1
	};

	public enum PlayModes
	{
		DisplayMode = 0,
		AnimationMode = 1,
		EditMode = 2
	};

	public enum NavDirection
	{
		Down = 0,
		Up = 1
	};

	public enum LookDirections
	{
		Forward = 0,
		Backward = 1,
		Left = 2,
		Right = 3,
		Top = 4,
		Bottom = 5
	};

	public enum PinTextLocatedPanel
	{
		Left_Top = 0,
		Left_Bottom = 1,
		Right_Top = 2,
		Right_Bottom = 3,
		/// <summary>
		/// Marks a label placed in none of the four corner panels.
		/// </summary>
		Nothing = 4
	};

	public enum RequestType
	{
		CheckDemo = 0,
		SetDemo = 1,
		CheckUser = 2,
		ChangePassword = 3,
		ForgottenPassword = 4
	};

	/// <summary>
	/// Codes are grouped by range: 1000s for licence, demo and account outcomes, 1100s for bone and
	/// pin data, 2000 for a general failure, and 3000s for local checks such as a missing database
	/// file or empty or mismatched input.
	/// </summary>
	public enum ReturnCodes
    {
        EverythingOK = 1000,
        DeviceIDNotFound = 1001,
        DemoLicenceExpired = 1002,
		DemoLicenceContinue = 1003,
        DemoLicenceCouldNotSet = 1004,
        DeviceLicencedPreviously = 1005,
        UserDoesNotExist  = 1010,
        WrongPassword = 1011,
        PasswordShouldBeChanged = 1012,
        LicenceExpired = 1013,
        UnKnownMacAddres = 1014,
        DiffComputer = 1015,
        PasswordChanged = 1016,
        PasswordResetted = 1017,
        PasswordAndEMailShouldBeChanged = 1018,
        EMailAlreadyExist = 1019,
        BoneInfTaken = 1100,
        BoneAndPinInfTaken = 1101,
        BoneAndPinInfCouldNotTaken = 1102,
        SomethingWrong = 2000,
        SQLiteDBFileNotFound = 3000,
        EmptyUserName = 3001,
        EmptyPassword = 3002,
        EmptyNewPassword = 3003,
        EmptyNewPasswordAgain = 3004,
        NewPasswordNotEqual = 3005,
        EmptyEMail = 3006,
        EmptyEMailAgain = 3007,
        NewEMailNotEqual = 3008,
        NewEMailDontLookLikeEmail = 3009,
        NewPasswordNotSuitable = 3010,
        DontLookLikeEmail = 3011
    };
}
