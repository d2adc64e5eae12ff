/* Stand-in for the maker's native Compiler.dll, which can't be had: it compiles nothing. */
#include <stdbool.h>
#include <unistd.h>

/* True when the file named by SS exists and SC and SCPP are not empty. */
bool StartCompile( const char *SS, const char *SEC, const char *SC, const char *SCPP )
{
	return SS && access( SS, F_OK ) == 0 && SC && *SC && SCPP && *SCPP;
}
