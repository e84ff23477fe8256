/*
 * Collects validation failures for form fields into one message: each ValidateField or
 * CompareFields call that finds a problem appends a line naming the field to ValidatorMessage and
 * sets AnyError. The message starts with a fixed heading and two line breaks, and every entry ends
 * with the break string chosen by the constructor. Exceptions inside a ValidateField check are
 * caught and only their text kept in LastError. Clear is called only from the constructors, so one
 * instance covers one round of validation.
 */
namespace PririNor.Utilities
{
	using System;
    using System.Collections;                   //contém IEnumerator e ArrayList
	using System.Globalization;					//Para tratamento de datas

	public class GSValidator
	{
		private string _sValidatorMessage;	// Mensagem de erro final gerada
        private string _sItemMessage;		// Mensagem de erro temporária
		/// <summary>
		/// Set true only around each VerifyErrors call and back to false right after, so it is
		/// never true between calls.
		/// </summary>
		private bool _bItemError;			// verificador de erro temporario
		private bool _bAnyError;			// verifica se existe algum erro
		private string _sLastError;			// último erro
		private string _sBrokenLine;		// tipo de quebra de linha

        public GSValidator()
        {
			Clear();
			// With the default newline, the heading is followed by a blank line before the first
			// entry.
			_sValidatorMessage = _sValidatorMessage + BrokenLine() + BrokenLine();
        }

        public GSValidator(bool bWebForm)
        {
			Clear();

			// "\\n" is two characters, backslash and n, written into the message instead of a line
			// feed.
			if(bWebForm)
				_sBrokenLine = "\\n";
			else
				_sBrokenLine = "\n";

			_sValidatorMessage = _sValidatorMessage + BrokenLine() + BrokenLine();
		}

		// inicializa o objeto
		private void Clear()
		{
			_sBrokenLine = "\n";

			_bAnyError = false;
			_bItemError = false;
			_sValidatorMessage = "There was an error in the following fields:";
			_sItemMessage = "";
			_sLastError = "";
		}

		// mensagens internas
		private string MessageEmpty()
		{
			return ": you forgot to fill in the field.";
		}

		private string MessageMaxLength()
		{
			return ": you exceeded the characters allowed.";
		}

		private string MessageIntConvert()
		{
			return ": the information you entered invalid.";
		}

		private string MessageDoubleConvert()
		{
			return ": the information you entered invalid.";
		}

		private string MessageBooleanConvert()
		{
			return ": the information you entered invalid.";
		}

		private string MessageDateTimeConvert()
		{
			return ": the information you entered invalid.";
		}

		private string BrokenLine()
		{
			return _sBrokenLine;
		}

		// Valida campos.
		public void ValidateField(ValidateType enumValidateType, string sFieldName, object objValue, object objParameter)
		{
			// objParameter depends on the type: a boxed int maximum length for String, a boxed int
			// maximum for Integer, a boxed double maximum for Double, a format string for
			// DateTime, unused for Boolean. Example: String, "Name", "abcdef", 5 appends "Name:
			// you exceeded the characters allowed." plus a break.
			if (enumValidateType == ValidateType.String)
			{
				try 
				{
					// Only null and the empty string count as empty; a string of spaces passes.
					if ((objValue == null) || (objValue.ToString()==""))
					{
						_sItemMessage = sFieldName + MessageEmpty() + BrokenLine();

						_sValidatorMessage = _sValidatorMessage + _sItemMessage;

						_sItemMessage = "";
					
						_bItemError = true;

						VerifyErrors(_bItemError);

						_bItemError = false;
					}
					else
					{
						// The unboxing cast needs a boxed int; anything else throws
						// InvalidCastException, which the catch records in LastError without
						// adding a message or setting AnyError.
						if (objValue.ToString().Length > (int) objParameter)
						{
							_sItemMessage = sFieldName + MessageMaxLength() + BrokenLine();

							_sValidatorMessage = _sValidatorMessage + _sItemMessage;

							_sItemMessage = "";
						
							_bItemError = true;

							VerifyErrors(_bItemError);

							_bItemError = false;
						}
					}
				}
				catch (Exception ex)
				{
					_sLastError = "";

					_sLastError = ex.Message;
				}
			}
			else if (enumValidateType == ValidateType.Integer)
			{
				try 
				{
					// Zero counts as not filled in, and objValue must be a boxed int for the cast
					// to succeed.
					if ((objValue == null) || ((int)objValue == 0))
					{
						_sItemMessage = sFieldName + MessageEmpty() + BrokenLine();

						_sValidatorMessage = _sValidatorMessage + _sItemMessage;

						_sItemMessage = "";
					
						_bItemError = true;

						VerifyErrors(_bItemError);

						_bItemError = false;
					}
					else
					{
						if ((int) objValue > (int) objParameter)
						{
							_sItemMessage = sFieldName + MessageMaxLength() + BrokenLine();

							_sValidatorMessage = _sValidatorMessage + _sItemMessage;

							_sItemMessage = "";
						
							_bItemError = true;

							VerifyErrors(_bItemError);

							_bItemError = false;
						}
					}
				}
				catch (Exception ex)
				{
					_sLastError = "";

					_sLastError = ex.Message;
				}
			}
			else if (enumValidateType == ValidateType.Boolean)
			{
				try 
				{
					if (objValue == null)
					{
						_sItemMessage = sFieldName + MessageEmpty() + BrokenLine();

						_sValidatorMessage = _sValidatorMessage + _sItemMessage;

						_sItemMessage = "";
					
						_bItemError = true;

						VerifyErrors(_bItemError);

						_bItemError = false;
					}
					else
					{
						//se o valor entrado for diferente de true ou false
						bool bConvert = true;
						try
						{
							// Convert.ToBoolean accepts bools, numbers (non-zero is true) and the
							// strings true and false in any letter case; anything it rejects marks
							// the field invalid.
							bool bTest = Convert.ToBoolean(objValue);

							bConvert = true;
						}
						catch
						{
							bConvert = false;
						}

						if (bConvert == false)
						{
							_sItemMessage = sFieldName + MessageBooleanConvert() + BrokenLine();

							_sValidatorMessage = _sValidatorMessage + _sItemMessage;

							_sItemMessage = "";
						
							_bItemError = true;

							VerifyErrors(_bItemError);

							_bItemError = false;
						}
					}
				}
				catch (Exception ex)
				{
					_sLastError = "";

					_sLastError = ex.Message;
				}
			}
			else if (enumValidateType == ValidateType.Double)
			{
				try 
				{
					// Zero counts as empty; objValue and objParameter must both be boxed doubles,
					// so a boxed int ends in the catch.
					if ((objValue == null) || ((double)objValue == 0))
					{
						_sItemMessage = sFieldName + MessageEmpty() + BrokenLine();

						_sValidatorMessage = _sValidatorMessage + _sItemMessage;

						_sItemMessage = "";
					
						_bItemError = true;

						VerifyErrors(_bItemError);

						_bItemError = false;
					}
					else
					{
						//se o valor entrado for maior que o limite
						if ((double) objValue > (double) objParameter)
						{
							_sItemMessage = sFieldName + MessageDoubleConvert() + BrokenLine();

							_sValidatorMessage = _sValidatorMessage + _sItemMessage;

							_sItemMessage = "";
						
							_bItemError = true;

							VerifyErrors(_bItemError);

							_bItemError = false;
						}
					}
				}
				catch (Exception ex)
				{
					_sLastError = "";

					_sLastError = ex.Message;
				}
			}
			else if (enumValidateType == ValidateType.DateTime)
			{
				try 
				{
					if (objValue == null)
					{
						_sItemMessage = sFieldName + MessageEmpty() + BrokenLine();

						_sValidatorMessage = _sValidatorMessage + _sItemMessage;

						_sItemMessage = "";
					
						_bItemError = true;

						VerifyErrors(_bItemError);

						_bItemError = false;
					}
					else
					{
						//se o valor entrado for diferente de DateTime
						bool bConvert = true;
						try
						{
							// The value must match the objParameter format exactly under the
							// invariant culture; format "dd/MM/yyyy" requires slash separators and
							// a four-digit year, so a hyphenated value fails.
							System.DateTime dtResult = System.DateTime.ParseExact(objValue.ToString(), objParameter.ToString(), 
									System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat);

							bConvert = true;
						}
						catch
						{
							bConvert = false;
						}

						if (bConvert == false)
						{
							_sItemMessage = sFieldName + MessageDateTimeConvert() + BrokenLine();

							_sValidatorMessage = _sValidatorMessage + _sItemMessage;

							_sItemMessage = "";
						
							_bItemError = true;

							VerifyErrors(_bItemError);

							_bItemError = false;
						}
					}
				}
				catch (Exception ex)
				{
					_sLastError = "";

					_sLastError = ex.Message;
				}
			}
		}

		//valida se os campos são iguais
		public void CompareFields(string sFieldName, string sValue1, string sValue2)
		{
			// Comparisons set AnyError directly instead of through VerifyErrors, and the text
			// names the field but neither value.
			if (sValue1!=sValue2)
			{
				_sValidatorMessage = _sValidatorMessage + "The "+ sFieldName+ " does not match." + BrokenLine();

				_bAnyError = true;
			}
		}

		public void CompareFields(string sFieldName, int iValue1, int iValue2)
		{
			if (iValue1!=iValue2)
			{
					_sValidatorMessage = _sValidatorMessage + "The " + sFieldName + " does not match." + BrokenLine();

					_bAnyError = true;
			}
		}

		public void CompareFields(string sFieldName, bool bValue1, bool bValue2)
		{
			if (bValue1!=bValue2)
			{
					_sValidatorMessage = _sValidatorMessage + "The " + sFieldName + " does not match." + BrokenLine();

					_bAnyError = true;
			}
		}

		public void CompareFields(string sFieldName, double dValue1, double bValue2)
		{
			// Doubles and floats compare exactly, so values differing only in the last bit count
			// as a mismatch.
			if (dValue1!=bValue2)
			{
					_sValidatorMessage = _sValidatorMessage + "The " + sFieldName + " does not match." + BrokenLine();

					_bAnyError = true;
			}
		}

		public void CompareFields(string sFieldName, float fValue1, float fValue2)
		{
			if (fValue1!=fValue2)
			{
					_sValidatorMessage = _sValidatorMessage + "The " + sFieldName + " does not match." + BrokenLine();

					_bAnyError = true;
			}
		}

		// verifica se teve algum erro e retorna true apenas na 1ª vez
		private bool VerifyErrors(bool bError)
		{
			// Sets AnyError only while it is still false and returns true only then; once true it
			// stays true, and every caller here ignores the result.
			bool bResult = false;

			// verifica se teve erro;
			if (!_bAnyError)
			{
				_bAnyError = bError;

				bResult = true;
			}

			return bResult;
		}

		// retorna se existe erro
		public bool AnyError
		{
			get
			{
				return _bAnyError;
			}
		}

		public string LastError
		{
			get
			{
				return _sLastError;
			}
		}

		// retorna a mensagem de erros
		public string ValidatorMessage
		{
			get
			{
				return _sValidatorMessage;
			}
		}	
	}
}
