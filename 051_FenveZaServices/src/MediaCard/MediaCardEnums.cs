using System;

namespace FenveZa.Services.MediaCard
{
	/// <summary>Kind of media card. SdCard is the name the media card view uses for SD.</summary>
	public enum MediaCardType
	{
		SD,
		SdCard = SD
	}

	/// <summary>Where media cards are looked for.</summary>
	[Flags]
	public enum MediaCardLocations
	{
		Local = 1,
		HotPluggable = 2
	}

	/// <summary>Which cards GetMediaCards returns: present ones, only those with a valid layout, with properties read.</summary>
	[Flags]
	public enum MediaCardSearchFlags
	{
		Present = 1,
		Valid = 2,
		RetrieveCardProperties = 4
	}

	/// <summary>State of a media card.</summary>
	public enum MediaCardState
	{
		NotExist,
		Absent,
		Blank,
		NotBlank,
		NeedsPreparing,
		InvalidType,
		Invalid,
		Valid
	}

	/// <summary>Outcome of preparing a media card.</summary>
	public enum MediaCardPrepareResult
	{
		Ok,
		PrepareIncomplete,
		Absent,
		MediaCardNotReady,
		FailedPartialSet,
		Failed
	}

	/// <summary>What preparing a media card does.</summary>
	[Flags]
	public enum PrepareFlags
	{
		Format = 1,
		CreateFolders = 2
	}

	/// <summary>Kinds of file on a media card. Parameter is the name the media card view uses for ParameterFile.</summary>
	[Flags]
	public enum FileType
	{
		None = 0,
		ParameterFile = 1,
		Parameter = ParameterFile,
		UserProgramFile = 2,
		ScopeData = 4,
		ScopeTrigger = 8,
		OnboardApplication = 16,
		OptionModuleApplication = 32
	}
}
