using System;
using System.Security;
using System.Net.Security;
using System.Xml.Serialization;
using System.Security.Cryptography;
using Microsoft.Extensions.Logging;
using com.garravan.Client.Licensing;
using RALTELOR.Licensing;

namespace com.garravan.Client.Utils
{
		/// <summary>
		/// The AuthorEncryptionKey class can generate an encryption key, which can be used to encrypt other items.  The
		/// encryption key can only be decryped using a private key on the GarraVan System.
		/// </summary>
		public class AuthorEncryptionKey : IDisposable
		{
				#region version_2B6A43CE

				/// <summary>
				/// RsaHelper object reference for the client key.
				/// </summary>
				private RsaHelper m_ClientKey;

				/// <summary>
				/// RsaHelper object reference for the server key.
				/// </summary>
				private RsaHelper m_ServerKey;

				/// <summary>
				/// RsaHelper object reference for the client key (version 4 and above).
				/// </summary>
				private RsaHelper m_ClientKeyV2;

				/// <summary>
				/// RsaHelper object reference for the server key (version 4 and above).
				/// </summary>
				private RsaHelper m_ServerKeyV2;

				/// <summary>
				/// A string containing the generated key identifier.
				/// </summary>
				private string m_EncryptionKeyID;

				/// <summary>
				/// A LicenseError that represents the last error that occured.
				/// </summary>
				private LicenseError m_LastError;

				/// <summary>
				/// A Client object that is the client endpoint of key and envelope loading and validation.
				/// </summary>
				private LicenseEnvelope m_Client;

				/// <summary>
				/// Whether the object has been disposed.
				/// </summary>
				private bool _isDisposed;

				/// <summary>
				/// Default constructor.
				/// </summary>
				/// <param name="envelopeKey">The envelope key to use to verify the envelope.</param>
				/// <param name="envelope">The envelope that contains a region for the encryption key.</param>
				public AuthorEncryptionKey(string envelopeKey, string envelope)
				{
						m_EncryptionKeyID = string.Empty;
						// The error starts as 0. Loading replaces it only on failure, or when the
						// evaluation check is true, so 0 after construction means the load ran
						// without a recorded error.
						m_LastError = new LicenseError(0);
						LoadKeysFromEnvelope(envelopeKey, envelope);
				}

				/// <summary>
				/// Constructor that loads the keys from the specified envelope.
				/// </summary>
				/// <param name="envelopeKey">The envelope key to use to verify the envelope.</param>
				/// <param name="envelope">The envelope that contains a region for the encryption key.</param>
				/// <param name="useMachineKeyStore">Specify if the key is to be loadded from the local computer key store.</param>
				[Obsolete("Specifying the KeyStore has no effect as the .NET data protection system employs a discovery mechanism by default to determine where cryptographic keys should be persisted. Use the AuthorEncryptionKey constructor that does not specify the KeyStore.", false)]
				public AuthorEncryptionKey(string envelopeKey, string envelope, bool useMachineKeyStore)
				{
						m_EncryptionKeyID = string.Empty;
						m_LastError = new LicenseError(0);
						// useMachineKeyStore is accepted but never read, so this constructor acts
						// the same as the two-argument one.
						LoadKeysFromEnvelope(envelopeKey, envelope);
				}

				/// <summary>
				/// Constructor that reloads the keys object with the supplied key and identifer.  Useful when the AuthorEncryptionKey was
				/// serialized to a disk.
				/// </summary>
				/// <param name="keyID">The encryption key id that identifies the keys.</param>
				/// <param name="clientKey">The encryption client key.</param>
				/// <param name="serverKey">The encryption server key.</param>
				internal AuthorEncryptionKey(string keyID, RsaHelper clientKey, RsaHelper serverKey)
				{
						m_EncryptionKeyID = string.Empty;
						m_LastError = new LicenseError(0);
						// Keys passed in here are held by reference, and Dispose disposes them, so
						// the caller must not dispose them while this object is still in use.
						m_EncryptionKeyID = keyID;
						this.m_ClientKey = clientKey;
						this.m_ServerKey = serverKey;
				}

				#endregion version_2B6A43CE

				#region version_EA4641BC

				/// <summary>
				/// Loads the keys from the specified envelope with the supplied envelope key.
				/// </summary>
				/// <param name="envelopeKey">The envelope key to use to verify the envelope.</param>
				/// <param name="envelope">The envelope that contains a region for the encryption key.</param>
				private void LoadKeysFromEnvelope(string envelopeKey, string envelope)
				{
						m_Client = new LicenseEnvelope();
						m_Client.SetEnvelopeKey(envelopeKey);
						// When the envelope is rejected, the error comes from the client object
						// itself. The client is still kept in m_Client, so the key properties
						// below read from it and not from the fields.
						if (!m_Client.Load(envelope))
						{
								m_LastError = m_Client.GetLastError();
						}
						else
						{
								// This is the same check IsEvaluation reports. When it is true,
								// loading still succeeds, but LastError is set to 9019, so callers
								// must not treat a non-zero LastError as meaning that no keys were
								// loaded.
								if (m_Client.HasExpirationDate())
								{
										m_LastError = new LicenseError(9019);
								}
						}
				}

				/// <summary>
				/// Loads the keys from supplied strings.
				/// </summary>
				/// <param name="envelopeKey">A string containing the envelope public key.</param>
				/// <param name="clientKey">A string containing the client key.</param>
				/// <param name="serverKey">A string containing the server key.</param>
				/// <param name="isEvaluationKey">False if envelopeKey, true if nlxKey.</param>
				private void LoadKeysFromStrings(string envelopeKey, string clientKey, string serverKey, bool isEvaluationKey)
				{
								// The V2 key strings are passed as empty, so this overload suits
								// keys loaded without a V2 pair.
								LoadKeysFromStrings(envelopeKey, clientKey, serverKey, String.Empty, String.Empty, isEvaluationKey);
				}


				/// <summary>
				/// Loads the keys from supplied strings.
				/// </summary>
				/// <param name="envelopeKey">A string containing the envelope public key.</param>
				/// <param name="clientKey">A string containing the client key.</param>
				/// <param name="serverKey">A string containing the server key.</param>
				/// <param name="clientKeyV2">A string containing the client V2 key.</param>
				/// <param name="serverKeyV2">A string containing the server V2 key.</param>
				/// <param name="isEvaluationKey">False if envelopeKey, true if nlxKey.</param>
				private void LoadKeysFromStrings(string envelopeKey, string clientKey, string serverKey, string clientKeyV2, string serverKeyV2, bool isEvaluationKey)
				{
						// The key ID becomes the envelope key string, but EncryptionKeyID still
						// returns the client's value whenever m_Client is set.
						m_EncryptionKeyID = envelopeKey;

						// Version 2 and above load the V2 pair as well, and the server keys are
						// created with 4096 rather than the default used for the client keys.
						if ((int)Version >= 2)
						{
								m_ClientKey = new RsaHelper();
								m_ClientKeyV2 = new RsaHelper();
								m_ServerKey = new RsaHelper(4096);
								m_ServerKeyV2 = new RsaHelper(4096);

								try
								{
										m_ClientKey.FromXmlString(clientKey);
										m_ClientKeyV2.FromXmlString(clientKeyV2);
								}
								catch (Exception ex)
								{
										// A client key failure returns before the server keys are
										// parsed, so LastError reports only the first failure,
										// 9003 for the client side or 9002 for the server side.
										m_LastError = new LicenseError(9003, ex);
										return;
								}

								try
								{
										m_ServerKey.FromXmlString(serverKey);
										m_ServerKeyV2.FromXmlString(serverKeyV2);
								}
								catch (Exception ex)
								{
										m_LastError = new LicenseError(9002, ex);
								}
						}
						else
						{
								m_ClientKey = new RsaHelper();
								m_ServerKey = new RsaHelper();

								try
								{
										m_ClientKey.FromXmlString(clientKey);
								}
								catch (Exception ex)
								{
										m_LastError = new LicenseError(9003, ex);
										return;
								}

								try
								{
										m_ServerKey.FromXmlString(serverKey);
								}
								catch (Exception ex)
								{
										m_LastError = new LicenseError(9002, ex);
										return;
								}

								try
								{
										m_ClientKey.FromXmlString(clientKey);
								}
								catch (Exception ex)
								{
										m_LastError = new LicenseError(9003, ex);
										return;
								}

								try
								{
										m_ServerKey.FromXmlString(serverKey);
								}
								catch (Exception ex)
								{
										m_LastError = new LicenseError(9002, ex);
								}
						}
				}

				#endregion version_EA4641BC

				#region IAuthorEncryptionKey Members
			
				#region version_E5701D43

				#region AuthorEncryptionKey Members

				/// <summary>
				/// The client portion of the key pair.
				/// </summary>
				internal RsaHelper ClientKey
				{
						get 
						{
								// Once m_Client is set by the envelope constructors, every key
								// property reads from it. The m_ fields are used only by the
								// internal constructor, which leaves m_Client null.
								if (m_Client != null)
								{
										return m_Client.GetClientKey();
								}
								else
								{
										return m_ClientKey;
								}
						}
				}

				/// <summary>
				/// The server portion of the key pair.
				/// </summary>
				internal RsaHelper ServerKey
				{
						get 
						{
								if (m_Client != null)
								{
										return m_Client.GetServerKey();
								}
								else
								{
										return m_ServerKey;
								}
						}
				}

				/// <summary>
				/// V2 client key.
				/// </summary>
				internal RsaHelper ClientKeyV2
				{
						get 
						{
						    if (m_Client != null)
							{
								return m_Client.GetClientKeyV2();
							}
						    else
							{
								return m_ClientKeyV2;
							}
						}
				}

				/// <summary>
				/// V2 server key.
				/// </summary>
				internal RsaHelper ServerKeyV2
				{
						get 
						{
						    if (m_Client != null)
							{
								return m_Client.GetServerKeyV2();
							}
						    else
							{
								return m_ServerKeyV2;
							}
						}
				}

				/// <summary>
				/// The envelope that backs this object, if applicable.
				/// </summary>
				internal LicenseEnvelope Envelope
				{
						get 
						{
								return m_Client;
						}
				}

				/// <summary>
				/// The encryption key identifier.
				/// </summary>
				public string EncryptionKeyID
				{
						get
						{
								if (m_Client != null)
								{
										return m_Client.GetEncryptionKeyId();
								}
								else
								{
										return m_EncryptionKeyID;
								}
						}
				}

				/// <summary>
				/// The last error that occured.
				/// </summary>
				public LicenseError LastError
				{
						get 
						{
								return m_LastError;
						}
				}

				/// <summary>
				/// Boolean that tells if the key is a evaluation key.
				/// </summary>
				public bool IsEvaluation
				{
						get 
						{
								if (m_Client != null)
								{
										return m_Client.HasExpirationDate();
								}
								else
								{
										return false;
								}
						}
				}

				/// <summary>
				/// Boolean that tells if the key is a evaluation key and the corresponding period has expired.
				/// </summary>
				public bool IsEvaluationExpired
				{
						get 
						{
								if (m_Client != null)
								{
										return m_Client.IsExpired();
								}
								else
								{
										return false;
								}
						}
				}

				/// <summary>
				/// The envelope version.
				/// </summary>
				internal AuthorEncryptionKeyVersion Version
				{
						get 
						{
								// This has no null check, unlike the other properties, so it needs
								// m_Client to be set. LoadKeysFromStrings reads it, so that path
								// depends on an envelope having been loaded.
								return m_Client.GetKeyVersion();
						}
				}

				/// <summary>
				/// Clear the in memory cache of keys.
				/// </summary>
				[Obsolete("The Clear method is obsolete as the IDisposable pattern is implemented on this class.", false)]
				public void Clear()
				{
						if (m_Client != null)
						{
								m_Client.Clear();
								m_Client = null;
						}

						// The key ID is reset to empty, but LastError is kept, so it can still be
						// read after clearing.
						if (!string.IsNullOrEmpty(m_EncryptionKeyID))
						{
								m_EncryptionKeyID = "";
						}

						if (m_ClientKey != null)
						{
								m_ClientKey.Clear();
								m_ClientKey = null;
						}

						if (m_ServerKey != null)
						{
								m_ServerKey.Clear();
								m_ServerKey = null;
						}
				}

				#endregion AuthorEncryptionKey Members

				#endregion version_E5701D43

				#region version_CE50453C

			  #region IDisposable Members

				/// <summary>
				/// Abstracts the release of managed/unmanaged resources.
				/// </summary>
				/// <param name="disposing">A boolean value indicating whether the method has been called directly or indirectly by a user's code.</param>
				protected virtual void Dispose(bool disposing)
				{
						// The flag makes a second Dispose call do nothing. It is set even when
						// disposing is false, and then no key object is released.
						if (!this._isDisposed)
						{
								if (disposing)
								{
										if (m_Client != null)
										{
												m_Client.Dispose();
												m_Client = null;
										}

										if (!string.IsNullOrEmpty(m_EncryptionKeyID))
										{
												m_EncryptionKeyID = string.Empty;
										}

										if (m_ClientKey != null)
										{
												m_ClientKey.Dispose();
												m_ClientKey = null;
										}

										if (m_ServerKey != null)
										{
												m_ServerKey.Dispose();
												m_ServerKey = null;
										}
								}

								this._isDisposed = true;
						}
				}

			  #endregion IDisposable Members

				#endregion version_CE50453C

				#region version_19092BD4

				/// <summary>
				/// Abstracts the release of managed resources.
				/// </summary>
				/// <remarks>
				/// Use the C# using statement to call Dispose automatically when objects are no longer needed.
				/// </remarks>
				public void Dispose()
				{
						Dispose(true);
				}

				#endregion version_19092BD4
				
				#endregion IAuthorEncryptionKey Members
		}
}
