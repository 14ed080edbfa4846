namespace com.garravan.Client.Licensing
{
	using System;
	using System.Threading;

	/// <summary>
	/// Represents a <see cref="SystemValidation"/> implementation that blocks the
	/// current thread and determines if the system clock has been altered by comparing
	/// the system clock before and after the thread block.
	/// </summary>
	public class SystemClockValidation : SystemValidation
	{
		#region Private Fields

		/// <summary>
		/// Milliseconds passed to Thread.Sleep; its setter has no range check.
		/// </summary>
		private int testDuration;
		private int thresholdPercent;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SystemClockValidation"/> class.
		/// </summary>
		public SystemClockValidation()
		{
			this.testDuration = 100;
			// With the defaults the pause must measure at least 75 ms of the 100 ms slept, as 100
			// * 75 / 100 = 75.
			this.thresholdPercent = 75;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the test duration.  The default test duration is 100.
		/// </summary>
		public int TestDuration
		{
			get { return this.testDuration;  }
			set { this.testDuration = value; }
		}

		/// <summary>
		/// Gets or sets the threshold required to determine of the system time has been altered.  
		/// The threshold must be between 1 and 100.  The default threshold is 75.
		/// </summary>
		public int ThresholdPercent
		{
			get { return this.thresholdPercent; }
			set
			{
				// Values outside 1 to 100 are silently ignored and the earlier threshold stays in
				// force.
				if (value < 1)
					return;

				if (value > 100)
					return;

				this.thresholdPercent = value;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Validates the license.
		/// </summary>
		/// <returns>
		/// <c>true</c> if validation is successful; otherwise, <c>false</c>.
		/// </returns>
		public override bool Validate()
		{
			DateTime startTime = DateTime.UtcNow;
			// Blocks the calling thread for the whole test duration.
			Thread.Sleep(this.testDuration);
			DateTime stopTime = DateTime.UtcNow;

			TimeSpan ts = stopTime.Subtract(startTime);

			// A sleep always lasts at least about the requested time, so measuring too little
			// suggests the clock moved backwards during the pause. A clock moved forwards still
			// passes.
			double threhold = this.testDuration * ((double) this.thresholdPercent / 100);

			// Check that the measured sleep time reached the threshold.
			if (ts.TotalMilliseconds >= threhold)
				return true;

			// Unlike the other validations, LicenseError is not reset on success, so an earlier
			// 9301 stays after a later pass.
			this.LicenseError = new LicenseError(9301);
			return false;
		}

		#endregion
	}
}
