/*
 * Callback that receives a single Exception to report an error.
 */
using System;

namespace PELRIMEX.Common.Interface.Services
{
	public delegate void FavoriteErrorHandler(Exception excError);
}
