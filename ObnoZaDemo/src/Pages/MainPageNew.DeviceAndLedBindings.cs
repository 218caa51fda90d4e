/*
 * Static helpers that read, write and identify the objects behind the page's device, LED, display,
 * storage and color values on a MainPageViewModel. Each value getter returns a tuple whose second
 * item is true only when a value was actually read, so a null view model gives default(T) with
 * false instead of throwing. Setters write straight into the view model and do nothing when it is
 * null. Task-backed values follow the chain from view model to task property to task member. One
 * helper reads IsNotCompleted or Result, one returns the view model, and one returns the task
 * object itself.
 */
using ObnoZaDemo.ViewModel;
using CommunityToolkit.Mvvm.Input;
using Nito.Mvvm;

using Microsoft.Extensions.DependencyInjection;

namespace ObnoZaDemo.Pages;

public partial class MainPageNew : ContentPage
{
	/// <summary>
	/// Returns the view model's DisconnectCommand paired with true. For a null view model, default
	/// yields (null, false), so callers can tell a missing source from a command property that
	/// happens to hold null.
	/// </summary>
	private static (IAsyncRelayCommand, bool) GetDisconnectCommandBinding(MainPageViewModel viewModel)
		=> viewModel != null ? (viewModel.DisconnectCommand, true) : default;

	/// <summary>
	/// Returns its argument unchanged, typed as object. Every Source helper in this class has this
	/// shape, so what sets each one apart is which property its paired getter reads.
	/// </summary>
	private static object GetDisconnectCommandSource(MainPageViewModel viewModel) => viewModel;

	/// <summary>
	/// With a view model present, a brightness of 40 comes back as (40, true). With null, default
	/// gives (0, false). Check the flag rather than the number, since 0 can also be a real
	/// brightness.
	/// </summary>
	private static (int, bool) GetLedBrightnessBinding(MainPageViewModel viewModel)
		=> viewModel != null ? (viewModel.LedBrightness, true) : default;

	/// <summary>
	/// Passes the value on unchanged, so any clamping or side effects belong to the LedBrightness
	/// setter in the view model. A null view model makes the write a silent no-op.
	/// </summary>
	private static void SetLedBrightness(MainPageViewModel viewModel, int value)
	{
		if (viewModel != null)
			viewModel.LedBrightness = value;
	}

	private static object GetLedBrightnessSource(MainPageViewModel viewModel) => viewModel;

	/// <summary>
	/// Follows the same tuple rule as the LED brightness getter. DisplayBrightness is also read by
	/// the Alt and Second getters further down, so all three see one shared value.
	/// </summary>
	private static (int, bool) GetDisplayBrightnessBinding(MainPageViewModel viewModel)
		=> viewModel != null ? (viewModel.DisplayBrightness, true) : default;

	private static void SetDisplayBrightness(MainPageViewModel viewModel, int value)
	{
		if (viewModel != null)
			viewModel.DisplayBrightness = value;
	}

	private static object GetDisplayBrightnessSource(MainPageViewModel viewModel) => viewModel;

	/// <summary>
	/// Color is a reference type, so a null view model gives (null, false). A true flag with a null
	/// Color means the view model itself holds null.
	/// </summary>
	private static (Color, bool) GetColorBinding(MainPageViewModel viewModel)
		=> viewModel != null ? (viewModel.Color, true) : default;

	private static void SetColor(MainPageViewModel viewModel, Color value)
	{
		if (viewModel != null)
			viewModel.Color = value;
	}

	private static object GetColorSource(MainPageViewModel viewModel) => viewModel;

	private static (ImageSource, bool) GetCurrentImageSourceBinding(MainPageViewModel viewModel)
		=> viewModel != null ? (viewModel.CurrentImageSource, true) : default;

	private static void SetCurrentImageSource(MainPageViewModel viewModel, ImageSource value)
	{
		if (viewModel != null)
			viewModel.CurrentImageSource = value;
	}

	private static object GetCurrentImageSourceSource(MainPageViewModel viewModel) => viewModel;

	/// <summary>
	/// The 0 to 255 range is enforced by the byte type alone; no further check happens here. A null
	/// view model gives (0, false).
	/// </summary>
	private static (byte, bool) GetLedByteBinding(MainPageViewModel viewModel)
		=> viewModel != null ? (viewModel.LedByte, true) : default;

	private static void SetLedByte(MainPageViewModel viewModel, byte value)
	{
		if (viewModel != null)
			viewModel.LedByte = value;
	}

	private static object GetLedByteSource(MainPageViewModel viewModel) => viewModel;

	/// <summary>
	/// Returns the command object without executing it; running it is left to whoever receives the
	/// tuple.
	/// </summary>
	private static (IAsyncRelayCommand, bool) GetLedByteChangedCommandBinding(MainPageViewModel viewModel)
		=> viewModel != null ? (viewModel.LedByteChangedCommand, true) : default;

	private static object GetLedByteChangedCommandSource(MainPageViewModel viewModel) => viewModel;

	/// <summary>
	/// The property pattern after ?. checks both the view model and the DeviceName property for
	/// null, binding the non-null task to a local so the property is read only once. Either null
	/// gives (false, false); otherwise IsNotCompleted is reported.
	/// </summary>
	private static (bool, bool) GetDeviceNameIsRunningBinding(MainPageViewModel viewModel)
		=> viewModel?.DeviceName is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetDeviceNameSource(MainPageViewModel viewModel) => viewModel;

	/// <summary>
	/// Dereferences viewModel without the ?. guard the getters use, so it requires a non-null view
	/// model. It returns the inner link of the viewModel.DeviceName chain, while
	/// GetDeviceNameSource returns the outer link.
	/// </summary>
	private static object GetDeviceNameTaskSource(MainPageViewModel viewModel) => viewModel.DeviceName;

	/// <summary>
	/// Reads Result from the task object at call time. The true flag means only that the task
	/// object existed, not that it finished, so pair this with the IsNotCompleted helper when
	/// completion matters.
	/// </summary>
	private static (string, bool) GetDeviceNameResultBinding(MainPageViewModel viewModel)
		=> viewModel?.DeviceName is { } task ? (task.Result, true) : default;

	private static object GetDeviceNameResultSource(MainPageViewModel viewModel) => viewModel;

	private static object GetDeviceNameResultTaskSource(MainPageViewModel viewModel) => viewModel.DeviceName;

	/// <summary>
	/// Has the same body as GetDeviceNameIsRunningBinding, so both report the same state for the
	/// same task object.
	/// </summary>
	private static (bool, bool) GetDeviceNameIsRunningCheckBinding(MainPageViewModel viewModel)
		=> viewModel?.DeviceName is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetDeviceNameIsRunningCheckSource(MainPageViewModel viewModel) => viewModel;

	private static object GetDeviceNameIsRunningCheckTaskSource(MainPageViewModel viewModel) => viewModel.DeviceName;

	/// <summary>
	/// DeviceId, DeviceVersion and DeviceManufacturer repeat the DeviceName pattern. Each has a
	/// running flag, a Result read, and Source and TaskSource helpers for both links, and each pair
	/// of IsRunning helpers gives the same answer.
	/// </summary>
	private static (bool, bool) GetDeviceIdIsRunningBinding(MainPageViewModel viewModel)
		=> viewModel?.DeviceId is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetDeviceIdSource(MainPageViewModel viewModel) => viewModel;

	private static object GetDeviceIdTaskSource(MainPageViewModel viewModel) => viewModel.DeviceId;

	private static (string, bool) GetDeviceIdResultBinding(MainPageViewModel viewModel)
		=> viewModel?.DeviceId is { } task ? (task.Result, true) : default;

	private static object GetDeviceIdResultSource(MainPageViewModel viewModel) => viewModel;

	private static object GetDeviceIdResultTaskSource(MainPageViewModel viewModel) => viewModel.DeviceId;

	private static (bool, bool) GetDeviceIdIsRunningCheckBinding(MainPageViewModel viewModel)
		=> viewModel?.DeviceId is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetDeviceIdIsRunningCheckSource(MainPageViewModel viewModel) => viewModel;

	private static object GetDeviceIdIsRunningCheckTaskSource(MainPageViewModel viewModel) => viewModel.DeviceId;

	private static (bool, bool) GetDeviceVersionIsRunningBinding(MainPageViewModel viewModel)
		=> viewModel?.DeviceVersion is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetDeviceVersionSource(MainPageViewModel viewModel) => viewModel;

	private static object GetDeviceVersionTaskSource(MainPageViewModel viewModel) => viewModel.DeviceVersion;

	/// <summary>
	/// Version is a reference type, so a missing view model or task gives (null, false).
	/// </summary>
	private static (Version, bool) GetDeviceVersionResultBinding(MainPageViewModel viewModel)
		=> viewModel?.DeviceVersion is { } task ? (task.Result, true) : default;

	private static object GetDeviceVersionResultSource(MainPageViewModel viewModel) => viewModel;

	private static object GetDeviceVersionResultTaskSource(MainPageViewModel viewModel) => viewModel.DeviceVersion;

	private static (bool, bool) GetDeviceVersionIsRunningCheckBinding(MainPageViewModel viewModel)
		=> viewModel?.DeviceVersion is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetDeviceVersionIsRunningCheckSource(MainPageViewModel viewModel) => viewModel;

	private static object GetDeviceVersionIsRunningCheckTaskSource(MainPageViewModel viewModel) => viewModel.DeviceVersion;

	private static (bool, bool) GetDeviceManufacturerIsRunningBinding(MainPageViewModel viewModel)
		=> viewModel?.DeviceManufacturer is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetDeviceManufacturerSource(MainPageViewModel viewModel) => viewModel;

	private static object GetDeviceManufacturerTaskSource(MainPageViewModel viewModel) => viewModel.DeviceManufacturer;

	private static (string, bool) GetDeviceManufacturerResultBinding(MainPageViewModel viewModel)
		=> viewModel?.DeviceManufacturer is { } task ? (task.Result, true) : default;

	private static object GetDeviceManufacturerResultSource(MainPageViewModel viewModel) => viewModel;

	private static object GetDeviceManufacturerResultTaskSource(MainPageViewModel viewModel) => viewModel.DeviceManufacturer;

	private static (bool, bool) GetDeviceManufacturerIsRunningCheckBinding(MainPageViewModel viewModel)
		=> viewModel?.DeviceManufacturer is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetDeviceManufacturerIsRunningCheckSource(MainPageViewModel viewModel) => viewModel;

	private static object GetDeviceManufacturerIsRunningCheckTaskSource(MainPageViewModel viewModel) => viewModel.DeviceManufacturer;

	/// <summary>
	/// Here the task and the displayed text are separate properties. This helper reports whether
	/// FreeSpaceInitTask is still running, while GetFreeSpaceBinding reads the FreeSpace string
	/// directly.
	/// </summary>
	private static (bool, bool) GetFreeSpaceInitIsRunningBinding(MainPageViewModel viewModel)
		=> viewModel?.FreeSpaceInitTask is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetFreeSpaceInitSource(MainPageViewModel viewModel) => viewModel;

	private static object GetFreeSpaceInitTaskSource(MainPageViewModel viewModel) => viewModel.FreeSpaceInitTask;

	/// <summary>
	/// Reads FreeSpace whether or not the init task has finished, returning whatever the view model
	/// currently stores there.
	/// </summary>
	private static (string, bool) GetFreeSpaceBinding(MainPageViewModel viewModel)
		=> viewModel != null ? (viewModel.FreeSpace, true) : default;

	/// <summary>
	/// Writes the string through unchanged and does not touch FreeSpaceInitTask.
	/// </summary>
	private static void SetFreeSpace(MainPageViewModel viewModel, string value)
	{
		if (viewModel != null)
			viewModel.FreeSpace = value;
	}

	private static object GetFreeSpaceSource(MainPageViewModel viewModel) => viewModel;

	private static (bool, bool) GetFreeSpaceInitIsRunningCheckBinding(MainPageViewModel viewModel)
		=> viewModel?.FreeSpaceInitTask is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetFreeSpaceInitIsRunningCheckSource(MainPageViewModel viewModel) => viewModel;

	private static object GetFreeSpaceInitIsRunningCheckTaskSource(MainPageViewModel viewModel) => viewModel.FreeSpaceInitTask;

	/// <summary>
	/// Mirrors the FreeSpace split: TotalSpaceInitTask supplies only the running flag, and the text
	/// comes from TotalSpace.
	/// </summary>
	private static (bool, bool) GetTotalSpaceInitIsRunningBinding(MainPageViewModel viewModel)
		=> viewModel?.TotalSpaceInitTask is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetTotalSpaceInitSource(MainPageViewModel viewModel) => viewModel;

	private static object GetTotalSpaceInitTaskSource(MainPageViewModel viewModel) => viewModel.TotalSpaceInitTask;

	private static (string, bool) GetTotalSpaceBinding(MainPageViewModel viewModel)
		=> viewModel != null ? (viewModel.TotalSpace, true) : default;

	private static void SetTotalSpace(MainPageViewModel viewModel, string value)
	{
		if (viewModel != null)
			viewModel.TotalSpace = value;
	}

	private static object GetTotalSpaceSource(MainPageViewModel viewModel) => viewModel;

	private static (bool, bool) GetTotalSpaceInitIsRunningCheckBinding(MainPageViewModel viewModel)
		=> viewModel?.TotalSpaceInitTask is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetTotalSpaceInitIsRunningCheckSource(MainPageViewModel viewModel) => viewModel;

	private static object GetTotalSpaceInitIsRunningCheckTaskSource(MainPageViewModel viewModel) => viewModel.TotalSpaceInitTask;

	/// <summary>
	/// LedInitTask has only running-state and source helpers here; no getter reads its Result.
	/// </summary>
	private static (bool, bool) GetLedInitIsRunningBinding(MainPageViewModel viewModel)
		=> viewModel?.LedInitTask is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetLedInitSource(MainPageViewModel viewModel) => viewModel;

	private static object GetLedInitTaskSource(MainPageViewModel viewModel) => viewModel.LedInitTask;

	private static (bool, bool) GetLedInitIsRunningCheckBinding(MainPageViewModel viewModel)
		=> viewModel?.LedInitTask is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetLedInitIsRunningCheckSource(MainPageViewModel viewModel) => viewModel;

	private static object GetLedInitIsRunningCheckTaskSource(MainPageViewModel viewModel) => viewModel.LedInitTask;

	/// <summary>
	/// The Alt and Second variants read and write the same LedBrightness property as the plain
	/// pair. Setting 70 through SetLedBrightnessAlt makes all three getters return (70, true).
	/// </summary>
	private static (int, bool) GetLedBrightnessAltBinding(MainPageViewModel viewModel)
		=> viewModel != null ? (viewModel.LedBrightness, true) : default;

	private static void SetLedBrightnessAlt(MainPageViewModel viewModel, int value)
	{
		if (viewModel != null)
			viewModel.LedBrightness = value;
	}

	private static object GetLedBrightnessAltSource(MainPageViewModel viewModel) => viewModel;

	private static (int, bool) GetLedBrightnessSecondBinding(MainPageViewModel viewModel)
		=> viewModel != null ? (viewModel.LedBrightness, true) : default;

	private static void SetLedBrightnessSecond(MainPageViewModel viewModel, int value)
	{
		if (viewModel != null)
			viewModel.LedBrightness = value;
	}

	private static object GetLedBrightnessSecondSource(MainPageViewModel viewModel) => viewModel;

	/// <summary>
	/// Reports whether DisplayBrightnessInitTask is still running. A null view model or null task
	/// gives (false, false), the same as a finished task apart from the flag.
	/// </summary>
	private static (bool, bool) GetDisplayBrightnessInitIsRunningBinding(MainPageViewModel viewModel)
		=> viewModel?.DisplayBrightnessInitTask is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetDisplayBrightnessInitSource(MainPageViewModel viewModel) => viewModel;

	private static object GetDisplayBrightnessInitTaskSource(MainPageViewModel viewModel) => viewModel.DisplayBrightnessInitTask;

	private static (bool, bool) GetDisplayBrightnessInitIsRunningCheckBinding(MainPageViewModel viewModel)
		=> viewModel?.DisplayBrightnessInitTask is { } task ? (task.IsNotCompleted, true) : default;

	private static object GetDisplayBrightnessInitIsRunningCheckSource(MainPageViewModel viewModel) => viewModel;

	private static object GetDisplayBrightnessInitIsRunningCheckTaskSource(MainPageViewModel viewModel) => viewModel.DisplayBrightnessInitTask;

	/// <summary>
	/// Reads and writes the same DisplayBrightness property as the plain pair, so a value set
	/// through any one of the three setters is seen by all three getters.
	/// </summary>
	private static (int, bool) GetDisplayBrightnessAltBinding(MainPageViewModel viewModel)
		=> viewModel != null ? (viewModel.DisplayBrightness, true) : default;

	private static void SetDisplayBrightnessAlt(MainPageViewModel viewModel, int value)
	{
		if (viewModel != null)
			viewModel.DisplayBrightness = value;
	}

	private static object GetDisplayBrightnessAltSource(MainPageViewModel viewModel) => viewModel;

	private static (int, bool) GetDisplayBrightnessSecondBinding(MainPageViewModel viewModel)
		=> viewModel != null ? (viewModel.DisplayBrightness, true) : default;

	private static void SetDisplayBrightnessSecond(MainPageViewModel viewModel, int value)
	{
		if (viewModel != null)
			viewModel.DisplayBrightness = value;
	}

	private static object GetDisplayBrightnessSecondSource(MainPageViewModel viewModel) => viewModel;

	/// <summary>
	/// SelectedColor is a separate property from Color above. Writing one through these helpers
	/// leaves the other as it was, unless the view model links them itself.
	/// </summary>
	private static (Color, bool) GetSelectedColorBinding(MainPageViewModel viewModel)
		=> viewModel != null ? (viewModel.SelectedColor, true) : default;

	/// <summary>
	/// Like the other setters, does nothing for a null view model and leaves any reaction to the
	/// change to the SelectedColor setter.
	/// </summary>
	private static void SetSelectedColor(MainPageViewModel viewModel, Color value)
	{
		if (viewModel != null)
			viewModel.SelectedColor = value;
	}

	private static object GetSelectedColorSource(MainPageViewModel viewModel) => viewModel;

	/// <summary>
	/// Returns ColorSelectedCommand without running it; a null view model gives (null, false).
	/// </summary>
	private static (IAsyncRelayCommand, bool) GetColorSelectedCommandBinding(MainPageViewModel viewModel)
		=> viewModel != null ? (viewModel.ColorSelectedCommand, true) : default;

	/// <summary>
	/// Returns the view model as the outer link for the command binding above, in the same way as
	/// every other Source helper.
	/// </summary>
	private static object GetColorSelectedCommandSource(MainPageViewModel viewModel) => viewModel;
}
