using jalteza.Common.Job;
using Mand = Sagede.OfficeLine.Engine.Mandant;

namespace jalteza.OfficeLine.Common
{
	using System.Data;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Defines the interface for a OfficeLine job
	/// </summary>
	[ComVisible(false)]
	public interface IOfficeLineJob
	{
		/// <summary>
		/// Gets or sets the OfficeLine client ("Mandant")
		/// </summary>
		Mand Mandant { get; set; }

		/// <summary>
		/// Gets or sets the OfficeLine response
		/// </summary>
		JobResponse JobResponse { get; set; }

		/// <summary>
		/// Initializes the job
		/// </summary>
		/// <param name="olMandant">A reference to the OfficeLine client</param>
		/// <param name="jobRequest">A reference to a <see created='JobRequest' /> created for the task executor</param>
		/// <param name="jobResponse">A reference to a <see created='JobResponse' /> created for the task executor</param>
		void Initialize(Mand olMandant, JobRequest jobRequest, JobResponse jobResponse);

		/// <summary>
		/// Indicates whether multithreading is supported
		/// </summary>
		/// <returns><c>true</c> if supported, otherwise <c>false</c></returns>
		bool SupportsMultithreading();

		/// <summary>
		/// Indicates whether the job needs a valid license
		/// </summary>
		/// <returns><c>true</c> if a valid license is required, otherwise <c>false</c></returns>
		bool NeedsValidLicense();

		/// <summary>
		/// Indicates whether license validation is implemented
		/// </summary>
		/// <returns><c>true</c> if implemented, otherwise <c>false</c></returns>
		bool ImplementsLicenseValidation();

		/// <summary>
		/// Validates the license
		/// </summary>
		/// <param name="license">The license</param>
		/// <returns>The license validation status</returns>
		jalteza.Common.Licensing.LicenseValidationStatus ValidateLicense(jalteza.Common.Licensing.License license);

		/// <summary>
		/// Fills a data table with each job item
		/// </summary>
		/// <returns>A data table with all job items</returns>
		DataTable GetJobItemsTable();

		/// <summary>
		/// Executes pre-job logic for a job
		/// </summary>
		/// <returns>The pre-processing status</returns>
		PreprocessingStatus JobPreprocessing();

		/// <summary>
		/// Processes a job
		/// </summary>
		/// <param name="itemRow">A reference to a data row with a single job item</param>
		/// <returns>The single-step-execution status</returns>
		SingleStepExecutionStatus ExecuteJob(DataRow itemRow);

		/// <summary>
		/// Executes post-job logic for a job
		/// </summary>
		/// <returns>The post-processing status</returns>
		PostprocessingStatus JobPostprocessing();
	}
}
