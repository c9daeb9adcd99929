/*
 * Records the outcome of a Facebook SDK call as a text summary in LastResponse.
 */
using UnityEngine;
using Facebook.Unity;
using Utility;

public class FacebookHander : Singleton<FacebookHander> {
    //Private
	string mLastResponse = string.Empty;

	protected Texture2D LastResponseTexture { get; set; }

	protected string LastResponse {
		get {
			return mLastResponse;
		}
		set {
			mLastResponse = value;
		}
	}

	/// <summary>
	/// Checks run in the order error, cancellation, non-empty raw result, then empty, so a result
	/// with both an error and raw text is reported as an error. A null result returns before
	/// LastResponseTexture is cleared.
	/// </summary>
	protected void SimpleResult(IResult result) {
		if (result == null) {
			LastResponse = "Null Response\n";

            return;
		}

		LastResponseTexture = null;

		if (!string.IsNullOrEmpty(result.Error)) {
			LastResponse = "Error Response:\n" + result.Error;
		}
		else if (result.Cancelled) {
			LastResponse = "Cancelled Response:\n" + result.RawResult;
		}
		else if (!string.IsNullOrEmpty(result.RawResult)) {
			LastResponse = "Success Response:\n" + result.RawResult;
		}
		else {
			LastResponse = "Empty Response\n";
		}
	}

}
