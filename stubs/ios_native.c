/* Stand-in for the iOS app's native side (store, ads, Game Center, analytics) that IosWrapper
 * reaches through DllImport("__Internal"); under Mono a dllmap in Assembly-CSharp.dll.config points
 * it here. A device and those services are not rebuilt: each function prints its name and
 * arguments, and the store answers unpaid. */
#include <stdio.h>

static void say(const char *line, const char *a, const char *b)
{
	printf(line, a ? a : "(null)", b ? b : "(null)");
	fflush(stdout);
}

void _RequestAllProducts(void) { say("ios: _RequestAllProducts()\n", 0, 0); }
void _ShowAd(void) { say("ios: _ShowAd()\n", 0, 0); }
void _HideAd(void) { say("ios: _HideAd()\n", 0, 0); }
void _BuyProduct(const char *productID) { say("ios: _BuyProduct(%s): not paid, nothing bought\n", productID, 0); }
void _UpdateScoreInGC(const char *stageIdentifier, const char *score) { say("ios: _UpdateScoreInGC(%s, %s)\n", stageIdentifier, score); }
void _showLeaderBoard(void) { say("ios: _showLeaderBoard()\n", 0, 0); }
void _logEvent(const char *eventName, const char *description) { say("ios: _logEvent(%s, %s)\n", eventName, description); }
