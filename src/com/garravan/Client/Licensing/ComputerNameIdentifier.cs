using System;

namespace com.garravan.Client.Licensing
{
	/// <summary>
	/// System identifier based on the computer name.
	/// </summary>
	public class ComputerNameIdentifier : SystemIdentifier
	{
		/// <summary>
		/// Shared by every instance and never reset, so generated names keep counting up for the
		/// life of the process. The increment is not synchronized, so concurrent construction can
		/// yield duplicate names.
		/// </summary>
		protected static int m_computerNameIdentifierId = 1;

		/// <summary>
		/// Initializes a new instance of the <see cref="ComputerNameIdentifier"/> class.
		/// </summary>
		public ComputerNameIdentifier()
		{
			// Each parameterless or value-only instance gets a name from the counter, e.g. the
			// first is "ComputerNameIdentifier1", the next "ComputerNameIdentifier2".
			m_name = "ComputerNameIdentifier" + m_computerNameIdentifierId.ToString();
			m_computerNameIdentifierId++;
		} // ComputerNameIdentifier

		/// <summary>
		/// Initializes a new instance of the <see cref="ComputerNameIdentifier"/> class.
		/// </summary>
		/// <param name="value">The value.</param>
		public ComputerNameIdentifier(string value)
		{
			m_name = "ComputerNameIdentifier" + m_computerNameIdentifierId.ToString();
			m_computerNameIdentifierId++;

			// The value is set directly after the generated name rather than through a base
			// constructor.
			m_value = value;
		} // ComputerNameIdentifier		

		/// <summary>
		/// Initializes a new instance of the <see cref="ComputerNameIdentifier"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		public ComputerNameIdentifier(string name, string value)
			: base(name, value)
		{
		} // ComputerNameIdentifier

		/// <summary>
		/// Initializes a new instance of the <see cref="ComputerNameIdentifier"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		/// <param name="hash">The hash.</param>
		public ComputerNameIdentifier(string name, string value, string hash)
			: base(name, value, hash, "ComputerNameIdentifier")
		{
		} // ComputerNameIdentifier

		/// <summary>
		/// Gets the type.
		/// </summary>
		/// <value>The type.</value>
		public override string Type
		{
			get { return "ComputerNameIdentifier"; }
		} // Type
	} // ComputerNameIdentifier
} // namespace com.garravan.Client.Licensing
