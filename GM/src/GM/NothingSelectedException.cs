/*
 * Declares an exception type with no members beyond those inherited from Exception.
 */
using System;

namespace GM
{
    class NothingSelectedException :Exception
    {

    }
}
